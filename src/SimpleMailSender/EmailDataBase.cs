/*
 * Stores imported email entries in a SQLite table and serves counting, picking and status-update
 * queries over them. Every query runs inside QueryConnection or ExecuteConnection and goes through
 * Dapper with the callback's transaction, taking its SQL from the string table. Imported rows
 * start at WorkStatus.None, and SetWorkItemStatus later changes a row's status by address.
 */
namespace SimpleMailSender {
    using System;
    using System.Data.SQLite;
    using System.Linq;
    using Dapper;
    using StringTable;
    using X.CommLib.DbTools;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    public class EmailDataBase :SqliteDataManager {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmailDataBase() : base(true) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private long GetCountForDay(DateTime date) {
            return this.QueryConnection<long>((connection, transaction) => {
                var dayStart = date.Date;
                var dayEnd = dayStart.AddDays(1);
                return connection.Query<long>(Lookup.GetString(3182), new {
                    Status = WorkStatus.None, Date1 = dayStart, Date2 = dayEnd
                }, transaction).SingleOrDefault();
            }, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PrintDailyCounts() {
            var dataBase = new EmailDataBase();
            dataBase.Load(Lookup.GetString(1854), null);
            var firstDay = new DateTime(2015, 1, 12);
            for (var i = 0;i < 15;i++) {
                var day = firstDay.AddDays(i);
                var count = dataBase.GetCountForDay(day);
                Console.WriteLine(Lookup.GetString(1926), count, day.ToString(Lookup.GetString(1956)));
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitDataBase(SQLiteConnection connection, SQLiteTransaction transaction) {
            var dbTool = new SqliteDbTool();
            var columns = new[] {
                dbTool.CreateDataColumn(Lookup.GetString(1962), typeof (string), null, false, null, true, false), dbTool.CreateDataColumn(Lookup.GetString(1980), typeof (string), null, null, null, false, false), dbTool.CreateDataColumn(Lookup.GetString(2006), typeof (int), (int) WorkStatus.None, null, null, false, false), dbTool.CreateDataColumn(Lookup.GetString(2030), typeof (string), null, null, null, false, false), dbTool.CreateDataColumn(Lookup.GetString(2056), typeof (DateTime), null, null, null, false, false)
            };
            dbTool.CreateOrUpdateTable(connection, Lookup.GetString(2080), columns, new[] {
                Lookup.GetString(1962)
            }, transaction);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetCountToday() {
            // Passes the current local time; because GetCountForDay drops the time part, any
            // moment today counts the whole day.
            return GetCountForDay(DateTime.Now);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetCount(WorkStatus? workStatus = null) {
            return this.QueryConnection<long>((connection, transaction) => {
                if (workStatus.HasValue) {
                    return connection.Query<long>(Lookup.GetString(3424), new {
                        Status = workStatus
                    }, transaction).SingleOrDefault();
                }
                return connection.Query<long>(Lookup.GetString(3566), null, transaction).SingleOrDefault();
            }, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkItem GetNextIdleWorkItem() {
            // SingleOrDefault returns null when no row comes back and throws if more than one
            // does, so the query must yield at most one item.
            return this.QueryConnection<WorkItem>((connection, transaction) => {
                return connection.Query<WorkItem>(Lookup.GetString(3646), new {
                    Status = WorkStatus.None
                }, transaction).SingleOrDefault();
            }, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ImportEmailAddresses(EmailData[] emailDatas) {
            // Dapper runs the statement once per element of records and returns the summed
            // affected-row count. Every row gets WorkStatus.None, an empty message and one
            // timestamp taken before the rows are built.
            return this.ExecuteConnection<int>((connection, transaction) => {
                var lastMessage = string.Empty;
                var lastUpTime = DateTime.Now;
                var records = from emailData in emailDatas
                              select new {
                                  Address = emailData.Address, EmailParams = emailData.EmailParams, Status = WorkStatus.None, LastMessage = lastMessage, LastUpTime = lastUpTime
                              };
                return connection.Execute(Lookup.GetString(3934), records, transaction);
            }, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<WorkItem> QueryWorkItems(WorkStatus? workStatus) {
            return this.QueryConnection<IEnumerable<WorkItem>>((connection, transaction) => {
                if (workStatus.HasValue)
                    return connection.Query<WorkItem>(Lookup.GetString(4280), new {
                        Status = workStatus
                    }, transaction);
                return connection.Query<WorkItem>(Lookup.GetString(4398), null, transaction);
            }, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetWorkItemStatus(string address, WorkStatus workStatus, string message) {
            // Writes the status, message and current time for the given address. It returns true
            // only when at least one row changed, so an address not in the table gives false.
            return this.ExecuteConnection<bool>((connection, transaction) => {
                    return connection.Execute(Lookup.GetString(4454), new {
                        Address = address, Status = workStatus, Message = message, LastUpTime = DateTime.Now
                    }, transaction) > 0;
            }, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkItem GetRandomWorkItem() {
            return this.QueryConnection<WorkItem>((connection, transaction) => {
                // Fetches every candidate id first, then loads the single row for one id picked
                // from them; an empty id list returns null without a second query.
                var ids = connection.Query<long>(Lookup.GetString(3778), null, transaction);
                var idArray = ids as long[] ?? ids.ToArray();
                if (idArray.Length == 0)
                    return null;
                // Seeding from a new Guid's hash keeps instances made in quick succession from
                // sharing a clock-based seed. Next(n) picks an index from 0 to n-1, so three ids
                // give an index from 0 to 2.
                var random = new Random(Guid.NewGuid().GetHashCode());
                var id = idArray.Length == 1 ? idArray[0] : idArray[random.Next(idArray.Length)];
                return connection.Query<WorkItem>(Lookup.GetString(3838), new {
                    Id = id
                }, transaction).SingleOrDefault();
            }, true);
        }
    }
}
