namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The factories of the repositories that a unit of work hands out
    /// </summary>
    public class RepositoryFactories
    {
    }
}
