using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;


namespace BrineRio.DataAccess.Repositories
{
    /// <summary>
    /// Every method opens its own session and closes it before returning, so the returned entities
    /// are detached and lazy associations can't load afterwards.
    /// </summary>
    public class AbstractNHibernateDao<T, TIdT> : IDao<T, TIdT>
    {
        /// <summary>
        /// Get a persistent object by the specified id.
        /// </summary>
        /// <returns>The persistent object matching the <paramref name="id"/> or <b>null</b> if no match has been made.</returns>
        public T GetById(TIdT id, bool shouldLock)
        {
            T entity;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                if (shouldLock)
                {
                    // LockMode.Upgrade takes a row lock, but disposing the session ends it
                    // straight away.
                    entity = (T) session.Get(persitentType, id, LockMode.Upgrade);
                }
                else
                {
                    // Returns null, not an exception, when no row has that id.
                    entity = (T) session.Get(persitentType, id);
                }
            }

            return entity;
        }

        /// <summary>
        /// Gets all instances of Type <typeparamref name="T"/>.
        /// </summary>
        /// <returns>A <see cref="List{T}">generic list</see> of all instances.</returns>
        public List<T> GetAll()
        {
            // With no criteria this loads the whole table.
            return GetByCriteria();
        }

        /// <summary>
        /// Gets all instances of Type <typeparamref name="T"/> matching the <paramref name="criterion">criteria</paramref>.
        /// </summary>
        /// <param name="criterion">The <see cref="ICriterion">Expression(s)</see> to match.</param>
        /// <returns>A <see cref="List{T}">generic list</see> of all instances matching the <paramref name="criterion">criteria</paramref>.</returns>
        public List<T> GetByCriteria(params ICriterion[] criterion)
        {
            ICriteria crit;
            List<T> returnList = null;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                crit = session.CreateCriteria(persitentType);
                foreach (ICriterion criteria in criterion)
                {
                    crit.Add(criteria);
                }

                // The "as" cast gives null if List<T>() returns some other IList type.
                returnList = crit.List<T>() as List<T>;
            }

            return returnList;
        }

        /// <summary>
        /// Gets all instances of Type <typeparamref name="T"/> matching values of properties 
        /// of <paramref name="exampleInstance"/> indicated by <paramref name="propertiesToExclude"/>.
        /// </summary>
        /// <param name="exampleInstance">An instance of Type <typeparamref name="T"/> with any number of the properties populated.</param>
        /// <param name="propertiesToExclude">The properties that should be ignored.</param>
        /// <returns>A <see cref="List{T}"/> of instances of Type <typeparamref name="T"/> that match the <paramref name="exampleInstance">example instance</paramref> provided.</returns>
        public List<T> GetByExample(T exampleInstance, params string[] propertiesToExclude)
        {
            ICriteria crit;
            Example example;
            List<T> returnList = null;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                crit = session.CreateCriteria(persitentType);
                // Example ignores null properties, but value-type properties still take part, so
                // for example ProductType 0 becomes a filter.
                example = Example.Create(exampleInstance);
                foreach (string property in propertiesToExclude)
                {
                    example.ExcludeProperty(property);
                }

                crit.Add(example);

                returnList = crit.List<T>() as List<T>;
            }

            return returnList;
        }

        /// <summary>
        /// Gets a unique instance of Type <typeparamref name="T"/> based on non-null property values provided by <paramref name="exampleInstance"/>.
        /// </summary>
        /// <param name="exampleInstance">An instance of Type <typeparamref name="T"/> with any number of the properties populated.</param>
        /// <param name="propertiesToExclude">The properties that should be ignored.</param>
        /// <returns>An instance of Type <typeparamref name="T"/> that matches the <paramref name="exampleInstance">example instance</paramref> provided.</returns>
        /// <exception cref="NonUniqueResultException">If there are more than one instance matching the <paramref name="exampleInstance">example instance</paramref> provided.</exception>
        public T GetUniqueByExample(T exampleInstance, params string[] propertiesToExclude)
        {
            List<T> entities = GetByExample(exampleInstance, propertiesToExclude);
            // Throws for two or more matches and returns default(T), null for classes, when there
            // are none.
            if (entities.Count > 1)
            {
                throw new NonUniqueResultException(entities.Count);
            }
            else if (entities.Count > 0)
            {
                return entities[0];
            }

            return default(T);
        }

        /// <summary>
        /// Save an object in database.
        /// </summary>
        /// <param name="entity">The object to be saved to the data store.</param>
        /// <returns>The saved object.</returns>
        public T Save(T entity)
        {
            using (ISession session = NHibernateFactory.OpenSession())
            {
                session.Save(entity);
                // Flush is needed here because disposing the session doesn't write pending
                // changes.
                session.Flush();
            }
            return entity;
        }

        /// <summary>
        /// Update or Save an object in database.
        /// </summary>
        /// <param name="entity">The object to be Updadted or Saved to the data store.</param>
        /// <returns>Updated or Saved Object.</returns>
        public T SaveOrUpdate(T entity)
        {
            using (ISession session = NHibernateFactory.OpenSession())
            {
                // Whether this inserts or updates depends on the mapping's unsaved-value for the
                // id.
                session.SaveOrUpdate(entity);
                session.Flush();
            }
            return entity;
        }

        /// <summary>
        /// Deletes an object from database.
        /// </summary>
        /// <param name="entity">The object to be deleted.</param>
        public void Delete(T entity)
        {
            // A null entity is ignored silently.
            if (entity != null)
            {
                using (ISession session = NHibernateFactory.OpenSession())
                {
                    session.Delete(entity);
                    session.Flush();
                }
            }
        }

        /// <summary>
        /// Calls flush of the ISession object.
        /// </summary>
        public void CommitChanges()
        {
            // A new session has no pending changes, so this flush writes nothing made in other
            // sessions.
            using (ISession session = NHibernateFactory.OpenSession())
            {
                session.Flush();
            }
        }

        /// <summary>
        /// Runs raw SQL without parameters, so the caller is responsible for the whole statement
        /// text; returns the affected row count.
        /// </summary>
        public virtual int DeleteRows(string query)
        {
            // Local variables
            int deletedRowsCount = 0;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                deletedRowsCount = session.CreateSQLQuery(query).ExecuteUpdate();
                session.Flush();
            }

            return deletedRowsCount;
        }

        /// <summary>
        /// Returns at most rowCount rows, starting from the first; with no ordering, which rows
        /// come back is up to the database.
        /// </summary>
        protected List<T> GetTopRows(int rowCount, ICriterion criteria)
        {
            List<T> returnList = null;

            using (ISession session = NHibernateFactory.OpenSession())
            {
                returnList =
                    (List<T>)session.CreateCriteria(typeof(T))
                    .Add(criteria)
                    .SetFirstResult(0)
                    .SetMaxResults(rowCount)
                    .List<T>();
            }

            return returnList;
        }

        /// <summary>
        /// Captured once per closed generic type and used by every query.
        /// </summary>
        private Type persitentType = typeof(T);
    }
}
