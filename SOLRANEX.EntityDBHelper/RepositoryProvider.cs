using System;
using System.Collections.Generic;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// Makes the repositories of a unit of work with the factories it is given, one of each entity
    /// </summary>
    public class RepositoryProvider
    {
        private readonly Dictionary<Type, object> repositories = new Dictionary<Type, object>();

        public RepositoryProvider(RepositoryFactories repositoryFactories)
        {
            RepositoryFactories = repositoryFactories;
        }

        public RepositoryFactories RepositoryFactories { get; private set; }

        public Repository<T> GetRepository<T>(Uow uow) where T : class
        {
            object repository;
            if (!repositories.TryGetValue(typeof(T), out repository))
            {
                repository = RepositoryFactories.Make<T>(uow);
                repositories[typeof(T)] = repository;
            }
            return (Repository<T>)repository;
        }
    }
}
