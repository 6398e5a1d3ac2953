/*
 * Reads and removes worker consumers and their capability rows, which are linked only by the
 * ConsumerName string. Lookups return one consumer by name, all consumer names, each distinct
 * capability type, or whether any worker offers a given capability. DeleteConsumer removes both
 * kinds of row with bulk HQL deletes, which skip loaded entities and run as two separate
 * statements.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Exceptions;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Utils;
using NHibernate.Criterion;

namespace BrineRio.DataAccess.Repositories
{
    public class ConsumerInfoDao : AbstractNHibernateDao<ConsumerInfo, string>
    {
        /// <summary>
        /// Retrieves information for a given consumer.
        /// </summary>
        /// <param name="consumerName">Name of the consumer.</param>
        public ConsumerInfo GetByConsumerName(string consumerName)
        {   
            ConsumerInfo entity = null;
            using (ISession session = NHibernateFactory.OpenSession())
            {
                // UniqueResult yields null for an unknown name and throws if more than one row
                // matches.
                entity = session.CreateCriteria(typeof(ConsumerInfo))
                    .Add(Restrictions.Eq("ConsumerName", consumerName))
                    .UniqueResult<ConsumerInfo>();
            }

            return entity;
        }

        public bool DeleteConsumer(string consumerName)
        {
            // A null or empty name is screened out before any delete runs.
            Check.Require(!(string.IsNullOrEmpty(consumerName)), "Consumer name can't be null or empty");
            using (ISession session = NHibernateFactory.OpenSession())
            {
                // Capability rows are deleted first, before their consumer; both deletes
                // match the name exactly.
                int rows = session.CreateQuery("DELETE FROM WorkerCapabilities WHERE ConsumerName = :consumerName")
                                        .SetString("consumerName", consumerName).ExecuteUpdate();
                rows = session.CreateQuery("DELETE FROM ConsumerInfo WHERE ConsumerName = :consumerName")
                                        .SetString("consumerName", consumerName).ExecuteUpdate();
                
                // Only the consumer-row count decides the result: a name with capability rows but
                // no consumer row returns false, even though those capability rows are now gone.
                return rows > 0;
            }
        }

        public IList<string> GetAllWorkers()
        {
            using (ISession session = NHibernateFactory.OpenSession())
            {
                // List runs the query before the session is disposed, so the names are already
                // loaded when returned.
                return session.CreateQuery("SELECT ConsumerName FROM ConsumerInfo").List<string>();
            }
         }

        public IList<string> GetAllCapabilites()
        {
            using (ISession session = NHibernateFactory.OpenSession())
            {
                // DISTINCT lists each capability type once, however many workers share it.
                return session.CreateQuery("SELECT DISTINCT CapabilityType FROM WorkerCapabilities").List<string>();
            }
        }

        public bool HasCapability(string capability)
        {
            bool capabilitySupported = false;
            using (ISession session = NHibernateFactory.OpenSession())
            {
                // The check spans all workers, not one consumer; any row with exactly this type
                // counts.
                IList<string> capabilityTypes = session.CreateQuery("SELECT CapabilityType FROM WorkerCapabilities WHERE CapabilityType = :capability")
                                        .SetString("capability", capability).List<string>();
                capabilitySupported = (capabilityTypes.Count == 0) ? false : true;

                // TXSERVICES falls back to TXSERVICESGUI, so with only a TXSERVICESGUI row
                // present, HasCapability("TXSERVICES") returns true; the reverse does not hold. A
                // null capability throws here once the first query finds nothing.
                if (!capabilitySupported &&  capability.Equals("TXSERVICES"))
                {
                    capabilityTypes = session.CreateQuery("SELECT CapabilityType FROM WorkerCapabilities WHERE CapabilityType='TXSERVICESGUI'").List<string>();
                    capabilitySupported = (capabilityTypes.Count == 0) ? false : true;
                }
            }

            return capabilitySupported;
        }
    }
}
