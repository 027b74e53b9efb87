/*
 * Outcome states for settings reads and writes; Nomal is zero.
 */
namespace RalvaTix.Model.Setting
{
    public enum BMSConfigStatus
    {
        Nomal,
        ReadSuccess,
        ReadError,
        WriteSuccess,
        WriteError,
        HasUpdate,
    }
}
