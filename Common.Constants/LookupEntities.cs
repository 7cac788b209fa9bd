namespace Common.Constants
{
    public enum LookupEntities
    {
        BenefitType,
        UserGroup,
    }
}
