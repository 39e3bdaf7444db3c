/*
 * One location, DEVICE; the other two names are aliases that share its value.
 */
namespace Galnefen.SaveSystem
{
    public enum SaveLocation
    {
        DEVICE = 0,
        persistentDataPath = DEVICE,
        ApplicationPersistenceFolder = DEVICE,
    }
}
