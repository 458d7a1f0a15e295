/*
 * Declares an empty marker interface for map objects, with no members.
 */
namespace Melsatra.ISOMap
{
    public interface ISeasonalObject
    {
    }
}
