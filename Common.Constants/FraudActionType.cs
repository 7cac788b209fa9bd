/*
 * Lists fraud action kinds with explicit values: Create is 0, Delete is 1 and Update is 2.
 */
namespace Common.Constants
{
    public enum FraudActionType
    {
        Create = 0,
        Delete = 1,
        Update = 2
    }
}
