namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// Makes the repositories of a unit of work with the factories it is given
    /// </summary>
    public class RepositoryProvider
    {
        public RepositoryProvider(RepositoryFactories repositoryFactories)
        {
            RepositoryFactories = repositoryFactories;
        }

        public RepositoryFactories RepositoryFactories { get; private set; }
    }
}
