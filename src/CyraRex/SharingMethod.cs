/*
 * Sharing channels with explicit values 0 to 7, with OTHERS last at 7.
 */
namespace CyraRex
{
    public enum SharingMethod
    {
        PLUSONE = 0,
        APPINVITE = 1,
        FACEBOOKINVITE = 2,
        TWITTER = 3,
        EMAIL = 4,
        WHATSAPP = 5,
        GOOGLEPLUS = 6,
        OTHERS = 7
    }
}
