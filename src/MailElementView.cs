using System;
using Melsatra.MailService;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One server mail in the mail list: what it gives, and a button to claim it.
/// </summary>
public class MailElementView : MonoBehaviour
{
    public Text TextDesc;

    public MailInfo Mail { get; private set; }
    private Action<MailElementView> _onClaim;

    public void Init(MailInfo mail, string desc, Action<MailElementView> onClaim)
    {
        Mail = mail;
        _onClaim = onClaim;
        TextDesc.text = desc;
    }

    public void OnBtnClaimClick()
    {
        if (_onClaim != null)
        {
            _onClaim(this);
        }
    }
}
