using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;
using BrineRio.DataAccess.DataInterface;

namespace BrineRio.DataAccess.Repositories
{
    /// <summary>
    /// Published services; every change also writes a ServiceDataHistory row.
    /// </summary>
    public class ServiceDataDao : AbstractNHibernateDao<ServiceData, string>
    {
        /// <summary>
        /// ServiceStatus row written to the history when a service is deleted.
        /// </summary>
        private const int DeletedStatusId = 2;

        /// <summary>
        /// Finds a service by name and type name ("TRANSACTION", "QUERY"); null when none.
        /// </summary>
        public ServiceData GetServiceData(string serviceName, string serviceType)
        {
            using (ISession session = NHibernateFactory.OpenSession())
            {
                return ByNameAndType(session, serviceName, serviceType).UniqueResult<ServiceData>();
            }
        }

        public ServiceData GetServiceData(Guid serviceId)
        {
            return GetById(serviceId.ToString(), false);
        }

        /// <summary>
        /// Services of one central site and type; an empty user or name matches all.
        /// </summary>
        public List<ServiceData> GetServiceList(string centralUrl, string serviceType, string createdUser, string serviceName)
        {
            using (ISession session = NHibernateFactory.OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(ServiceData))
                    .Add(Restrictions.Eq("CentralUrl", centralUrl))
                    .CreateAlias("ServiceType", "type")
                    .Add(Restrictions.Eq("type.Type", serviceType));
                if (!string.IsNullOrEmpty(createdUser))
                {
                    criteria.Add(Restrictions.Eq("CreatedUser", createdUser));
                }
                if (!string.IsNullOrEmpty(serviceName))
                {
                    criteria.Add(Restrictions.Eq("ServiceName", serviceName));
                }
                return (List<ServiceData>)criteria.List<ServiceData>();
            }
        }

        /// <summary>
        /// Inserts a new service (giving it a new GUID id) or updates an existing one.
        /// </summary>
        public void Update(ServiceData entity)
        {
            if (entity.IsTransient())
            {
                entity.SetAssignedIdTo(Guid.NewGuid().ToString());
            }
            using (ISession session = NHibernateFactory.OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                session.SaveOrUpdate(entity);
                AddHistory(session, entity, entity.CreatedUser, entity.ServiceStatus);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Deletes the service of the given name and type id; false when there is none.
        /// </summary>
        public bool DeleteService(string serviceName, int serviceTypeId, string userName)
        {
            using (ISession session = NHibernateFactory.OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                ServiceData entity = session.CreateCriteria(typeof(ServiceData))
                    .Add(Restrictions.Eq("ServiceName", serviceName))
                    .Add(Restrictions.Eq("ServiceType.Id", serviceTypeId))
                    .UniqueResult<ServiceData>();
                if (entity == null)
                {
                    return false;
                }
                session.Delete(entity);
                AddHistory(session, entity, userName, session.Get<ServiceStatus>(DeletedStatusId));
                transaction.Commit();
                return true;
            }
        }

        /// <summary>
        /// Sets the cache flag and timeout of a query service; false when there is none.
        /// </summary>
        public bool UpdateCacheStatus(string serviceName, bool enableCache, int cacheTimeout, string userName)
        {
            using (ISession session = NHibernateFactory.OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                ServiceData entity = ByNameAndType(session, serviceName, "QUERY").UniqueResult<ServiceData>();
                if (entity == null)
                {
                    return false;
                }
                entity.EnableCache = enableCache;
                entity.CacheTimeout = cacheTimeout;
                AddHistory(session, entity, userName, entity.ServiceStatus);
                transaction.Commit();
                return true;
            }
        }

        private static ICriteria ByNameAndType(ISession session, string serviceName, string serviceType)
        {
            return session.CreateCriteria(typeof(ServiceData))
                .Add(Restrictions.Eq("ServiceName", serviceName))
                .CreateAlias("ServiceType", "type")
                .Add(Restrictions.Eq("type.Type", serviceType));
        }

        private static void AddHistory(ISession session, ServiceData entity, string userName, ServiceStatus status)
        {
            session.Save(new ServiceDataHistory
            {
                ServiceId = entity.Id,
                ServiceName = entity.ServiceName,
                ServiceUrl = entity.ServiceUrl,
                LastUpdatedTime = DateTime.Now,
                LastUpdatedUser = userName,
                ServiceType = entity.ServiceType,
                ServiceStatus = status
            });
        }
    }
}
