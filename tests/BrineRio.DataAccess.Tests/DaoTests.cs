/*
 * Exercises the BrineRio data-access objects against the database that ServerDatabase.Ensure
 * prepares. xUnit builds a new DaoTests for each test, so Ensure runs before every one. Each test
 * writes rows through a DAO, reads them back through that DAO's lookups, and checks the outcome
 * from two sides. One is the DAO return values, where false or null means nothing matched. The
 * other is raw row counts taken through ServerDatabase.Count, which checks history rows that no
 * DAO reads back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BrineRio.DataAccess.CacheInterface;
using BrineRio.DataAccess.DataInterface;
using BrineRio.DataAccess.Repositories;
using Xunit;

namespace BrineRio.DataAccess.Tests
{
    public class DaoTests
    {
        public DaoTests()
        {
            ServerDatabase.Ensure();
        }

        /// <summary>
        /// Builds a service with status 1 and the given type, both loaded by id, and stores it
        /// through Update. The first test shows that this inserts the row and fills in Id.
        /// </summary>
        private static ServiceData Publish(string name, int typeId, string centralUrl)
        {
            var service = new ServiceData
            {
                ServiceName = name,
                CentralUrl = centralUrl,
                SapServer = "SYS",
                SapClient = "800",
                CreatedTime = DateTime.Now,
                CreatedUser = "DOMAIN\\publisher",
                WSDL = "<definitions/>",
                ScriptBlob = new byte[] { 1, 2, 3 },
                ServiceStatus = new AbstractNHibernateDao<ServiceStatus, int>().GetById(1, false),
                ServiceType = new AbstractNHibernateDao<ServiceType, int>().GetById(typeId, false)
            };
            new ServiceDataDao().Update(service);
            return service;
        }

        [Fact]
        public void PublishedServiceIsFoundByNameTypeIdAndCentralAndKeepsItsHistory()
        {
            // Type id 2 is the QUERY type, as the assertion on ServiceType.Type shows, so the
            // lookup under "TRANSACTION" misses.
            ServiceData published = Publish("Orders", 2, "http://central/orders");
            var dao = new ServiceDataDao();

            ServiceData byName = dao.GetServiceData("Orders", "QUERY");
            Assert.Equal(published.Id, byName.Id);
            Assert.Equal("QUERY", byName.ServiceType.Type);
            Assert.Equal(new byte[] { 1, 2, 3 }, byName.ScriptBlob);
            Assert.Null(dao.GetServiceData("Orders", "TRANSACTION"));
            // Id is a string holding a Guid, and this overload finds the service by that Guid.
            Assert.Equal("Orders", dao.GetServiceData(new Guid(published.Id)).ServiceName);
            // With empty third and fourth filters the one Orders service is listed. A user other
            // than its creator, DOMAIN\publisher, lists nothing.
            Assert.Single(dao.GetServiceList("http://central/orders", "QUERY", string.Empty, string.Empty));
            Assert.Empty(dao.GetServiceList("http://central/orders", "QUERY", "someone else", string.Empty));

            // Publishing again over the same row updates it and adds a second history row.
            byName.ServiceDescription = "v2";
            dao.Update(byName);
            Assert.Equal("v2", dao.GetServiceData("Orders", "QUERY").ServiceDescription);
            // One history row comes from Publish and one from this Update, both with status 1,
            // giving 2.
            Assert.Equal(2, ServerDatabase.Count("SELECT COUNT(*) FROM ServiceDataHistory WHERE ServiceId = @p0 AND ServiceStatus = 1", published.Id));
        }

        [Fact]
        public void CacheStatusAndDeleteChangeTheServiceAndWriteHistory()
        {
            ServiceData published = Publish("Stock", 2, "http://central/stock");
            var dao = new ServiceDataDao();

            // Returns true and sets EnableCache and CacheTimeout when a service of that name
            // exists, and false for an unknown name.
            Assert.True(dao.UpdateCacheStatus("Stock", true, 120, "admin"));
            ServiceData cached = dao.GetServiceData("Stock", "QUERY");
            Assert.True(cached.EnableCache);
            Assert.Equal(120, cached.CacheTimeout);
            Assert.False(dao.UpdateCacheStatus("NoSuchService", true, 120, "admin"));

            // The type argument must match. Stock was published with type 2, so type 1 deletes
            // nothing and type 2 deletes it, writing one status-2 history row by admin.
            Assert.False(dao.DeleteService("Stock", 1, "admin"));
            Assert.True(dao.DeleteService("Stock", 2, "admin"));
            Assert.Null(dao.GetServiceData("Stock", "QUERY"));
            Assert.Equal(1, ServerDatabase.Count("SELECT COUNT(*) FROM ServiceDataHistory WHERE ServiceId = @p0 AND ServiceStatus = 2 AND LastUpdatedUser = 'admin'", published.Id));
        }

        [Fact]
        public void AutoPostRequestAndHistoryAreWrittenAndFound()
        {
            AutoPostHistoryDao.Update(new AutoPostHistory { SessionId = "ap-1", StartTime = DateTime.Now, FinishTime = new DateTime(1753, 1, 1), ProductType = 1, CallBackServiceUrl = "http://cb", Status = "RequestPending" });
            // GetBySessionId also filters on Status, so after the row moves to RequestCompleted
            // the RequestPending lookup returns null while the same Id is found under the new
            // status.
            AutoPostHistory history = AutoPostHistoryDao.GetBySessionId("ap-1", "RequestPending");
            history.Status = "RequestCompleted";
            AutoPostHistoryDao.Update(history);
            Assert.Null(AutoPostHistoryDao.GetBySessionId("ap-1", "RequestPending"));
            Assert.Equal(history.Id, AutoPostHistoryDao.GetBySessionId("ap-1", "RequestCompleted").Id);

            var dao = new AutoPostDataDao();
            dao.SaveOrUpdate(new AutoPostData { SessionId = "ap-1", StatusCode = "Pending", CallBackServiceUrl = "http://cb", ProductType = 1, LastUpdatedDateTime = new DateTime(1753, 1, 1) });
            AutoPostData data = dao.GetBySessionId("ap-1");
            Assert.Equal("Pending", data.StatusCode);
            // A pending request is not yet a callback job.
            Assert.Null(dao.GetByCallbackUrl("http://cb"));

            // Once StatusCode is OK and DataSource holds data, the same row is found by its
            // callback URL.
            data.StatusCode = "OK";
            data.DataSource = new byte[] { 9 };
            dao.SaveOrUpdate(data);
            Assert.Equal(data.Id, dao.GetByCallbackUrl("http://cb").Id);
            dao.Delete(data);
            Assert.Null(dao.GetBySessionId("ap-1"));
        }

        [Fact]
        public void LockTableIsTakenOnlyOnceUntilDeleted()
        {
            var dao = new AutoPostDataDao();
            // Removes any lock left by an earlier run so the assertions start from no lock.
            // CreateLockTable then succeeds only for the first caller until DeleteLockTable runs.
            dao.DeleteLockTable(false);
            Assert.False(dao.IsLockTableExists());
            Assert.True(dao.CreateLockTable());
            Assert.False(dao.CreateLockTable());
            Assert.True(dao.IsLockTableExists());
            dao.DeleteLockTable(false);
            Assert.False(dao.IsLockTableExists());
        }

        [Fact]
        public void RoiRowsAreHandedOutInBatchesAndDeletedBySession()
        {
            // The log has the columns WriteLog reads, all strings except ActivityDateTime. Its
            // three rows carry RecordsUploaded "10", which comes back as the number 10.
            var log = new DataTable();
            foreach (string column in new[] { "TxrTitle", "DataFile", "SAPSystem", "SAPUser", "SAPClient", "SAPTCode", "RecordsUploaded", "RunErrors", "ReasonForRun", "ManualUploadTime", "ShuttleUploadTime", "TimeSaved", "TotalTimeSaved", "RecordingMode", "RunfailReason" })
            {
                log.Columns.Add(column, typeof(string));
            }
            log.Columns.Add("ActivityDateTime", typeof(DateTime));
            for (int i = 0; i < 3; i++)
            {
                DataRow row = log.NewRow();
                row["TxrTitle"] = "upload" + i;
                row["RecordsUploaded"] = "10";
                row["RunErrors"] = "1";
                row["ActivityDateTime"] = DateTime.Now;
                log.Rows.Add(row);
            }

            var dao = new TransactionRoiDataDao();
            dao.WriteLog(log);
            // Two of the three rows are handed out. Once they carry a SessionId, GetTopRows(10)
            // returns only the one untagged row, so rows already given to a session are skipped.
            List<TransactionRoiData> batch = dao.GetTopRows(2);
            Assert.Equal(2, batch.Count);
            Assert.Equal(10, batch[0].RecordsUploaded);
            foreach (TransactionRoiData row in batch)
            {
                row.SessionId = "report-1";
                dao.SaveOrUpdate(row);
            }
            Assert.Single(dao.GetTopRows(10));
            // DeleteRows returns how many rows carried that session, here 2, leaving the one
            // untagged row in GetAll.
            Assert.Equal(2, dao.DeleteRows("report-1"));
            Assert.Single(dao.GetAll());

            var queryDao = new QueryRoiDataDao();
            // Query ROI rows follow the same pattern: the one row is handed out, tagged, then no
            // longer returned, and DeleteRows removes exactly it.
            queryDao.SaveOrUpdate(new QueryRoiData { QueryFileName = "q.qsq", DateTimeOfRun = DateTime.Now, NumberOfRecords = 5 });
            List<QueryRoiData> queryBatch = queryDao.GetTopRows(5);
            Assert.Single(queryBatch);
            queryBatch[0].SessionId = "report-2";
            queryDao.SaveOrUpdate(queryBatch[0]);
            Assert.Empty(queryDao.GetTopRows(5));
            Assert.Equal(1, queryDao.DeleteRows("report-2"));
        }

        [Fact]
        public void ManagerInfoIsReadByKey()
        {
            var dao = new ManagerInfoDao();
            dao.SaveOrUpdate(new ManagerInfo { InfoKey = "QueueCredentials", Value = "user:secret" });
            Assert.Equal("user:secret", dao.GetByKeyName("QueueCredentials"));
            // "Version" is not saved by this test, so its value comes from the database setup. A
            // key with no row gives null.
            Assert.Equal("10.5.0", dao.GetByKeyName("Version"));
            Assert.Null(dao.GetByKeyName("Missing"));
        }

        [Fact]
        public void WorkerIsRegisteredWithCapabilitiesAndRemoved()
        {
            var dao = new ConsumerInfoDao();
            var consumer = new ConsumerInfo { ConsumerName = "worker1", Capabilities = new List<WorkerCapabilities>() };
            consumer.Capabilities.Add(new WorkerCapabilities { ConsumerName = "worker1", CapabilityType = "TXSERVICESGUI" });
            consumer.Capabilities.Add(new WorkerCapabilities { ConsumerName = "worker1", CapabilityType = "QUERYSERVICES" });
            dao.SaveOrUpdate(consumer);

            Assert.Equal(2, dao.GetByConsumerName("worker1").Capabilities.Count);
            Assert.Contains("worker1", dao.GetAllWorkers());
            // True although only TXSERVICESGUI and QUERYSERVICES were stored, so HasCapability
            // does not demand an exact match on the stored type.
            Assert.True(dao.HasCapability("TXSERVICES"));
            Assert.False(dao.HasCapability("OTHER"));
            Assert.True(dao.DeleteConsumer("worker1"));
            Assert.Null(dao.GetByConsumerName("worker1"));
            // Deleting the consumer also removes its capability rows, leaving none.
            Assert.Empty(dao.GetAllCapabilites());

            // A name is matched exactly: "_" is no wildcard that would take "workerX1" along.
            foreach (string name in new[] { "worker_1", "workerX1" })
            {
                var other = new ConsumerInfo { ConsumerName = name, Capabilities = new List<WorkerCapabilities>() };
                other.Capabilities.Add(new WorkerCapabilities { ConsumerName = name, CapabilityType = "TXSERVICESGUI" });
                dao.SaveOrUpdate(other);
            }
            Assert.True(dao.DeleteConsumer("worker_1"));
            Assert.NotNull(dao.GetByConsumerName("workerX1"));
            // Only workerX1 and its one capability remain after worker_1 is deleted.
            Assert.Single(dao.GetAllCapabilites());
        }

        [Fact]
        public void CacheRepositoryStoresOverwritesAndDeletesByServicePrefix()
        {
            // The repository's session factory is set up once with the SQLITE kind and the shared
            // connection string before any instance is used.
            CacheDataRepository.InitializeSessionFactory("SQLITE", ServerDatabase.ConnectionString);
            var cache = new CacheDataRepository();
            DateTime timeout = new DateTime(2030, 1, 1, 12, 0, 0);
            cache.Add("orders|a", "first", timeout);
            // Adding an existing key overwrites it, so "orders|a" reads back "second".
            cache.Add("orders|a", "second", timeout);
            cache.Add("orders|b", "other", timeout);
            cache.Add("stock|a", "kept", timeout);

            ServerDbCache entry = cache.GetData("orders|a");
            Assert.Equal("second", entry.CacheData);
            Assert.Equal(timeout, entry.CacheTimeout);
            // Deleting by "Orders" removes "orders|b" although the case differs, while "stock|a"
            // survives. The overload taking an entry returns true once it has removed that entry.
            cache.DeleteData("Orders");
            Assert.Null(cache.GetData("orders|b"));
            Assert.True(cache.DeleteData(cache.GetData("stock|a")));
            Assert.Null(cache.GetData("stock|a"));
        }
    }
}
