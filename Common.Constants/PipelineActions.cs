namespace Common.Constants
{
    public enum PipelineActions
    {
        AcceptDispute,
        Add,
        Approve,
        ChangeStatus,
        Complete,
        Create,
        Delete,
        Edit,
        RejectDispute,
        ResetPassword,
        Update,
        Enable,
        UserProfileDeleted,
        UserProfilePasswordChanged,
        UserProfileSaved,
        UserProfileUpdated,
        CreateNew,
        DELETE,
        DeleteAction,
        ModifyAction,
        NEW,
        UPDATE,
        AddEntity,
        DeleteEntity,
        Status,
        UserResetPassword,
        New = NEW,
    }
}
