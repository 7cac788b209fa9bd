namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The factories of the repositories that a unit of work hands out
    /// </summary>
    public class RepositoryFactories
    {
        public Repository<T> Make<T>(Uow uow) where T : class
        {
            return new Repository<T>(uow);
        }
    }
}
