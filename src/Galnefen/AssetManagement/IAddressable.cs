/*
 * Contract for objects that expose a read-only string address.
 */
namespace Galnefen.AssetManagement
{
    public interface IAddressable
    {
        string address { get; }
    }
}
