/*
 * Lists audit action kinds numbered in order: Add is 0, Copy is 1 and InitialAdd is 2.
 */
namespace Common.Constants
{
    public enum AuditActionsType
    {
        Add,
        Copy,
        InitialAdd,
    }
}
