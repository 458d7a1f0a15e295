/*
 * Supplies restore-specific translation keys for the success and failure titles of the inherited
 * result popup.
 */
using RED.Service;

public class RestoreResultPopup : iCloudResultPopup
{
	protected override string ResultSuccessTitleKey { get { return "UI_RestoreResult_TitleSuccess"; } }
	protected override string ResultFailTitleKey { get { return "UI_RestoreResult_TitleFail"; } }
}
