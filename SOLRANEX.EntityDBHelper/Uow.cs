namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work an operation runs in: it reaches the repositories through its provider
    /// </summary>
    public class Uow
    {
        public Uow(RepositoryProvider repositoryProvider)
        {
            RepositoryProvider = repositoryProvider;
        }

        protected RepositoryProvider RepositoryProvider { get; private set; }
    }
}
