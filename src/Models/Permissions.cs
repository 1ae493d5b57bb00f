/*
 * Defines a single permission, SIGN_DATA, which equals 0 as the enum's first member.
 */
namespace LanroVel.Models
{
    public enum Permissions
    {
        SIGN_DATA
    }
}
