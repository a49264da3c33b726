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
            var count =  this.QueryConnection<long>((connection, transaction) => {
                var dayStart = date.Date;
                var dayEnd = dayStart.AddDays(1);
                return connection.Query<long>(Lookup.GetString(3182), new {
                    Status = WorkStatus.None, Date1 = dayStart, Date2 = dayEnd
                }, transaction).SingleOrDefault();
            }, true);
            return count;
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
                dbTool.CreateDataColumn(Lookup.GetString(1962), typeof (string), null, false, null, true, false), dbTool.CreateDataColumn(Lookup.GetString(1980), typeof (string), null, null, null, false, false), dbTool.CreateDataColumn(Lookup.GetString(2006), typeof (int), 0, null, null, false, false), dbTool.CreateDataColumn(Lookup.GetString(2030), typeof (string), null, null, null, false, false), dbTool.CreateDataColumn(Lookup.GetString(2056), typeof (DateTime), null, null, null, false, false)
            };
            dbTool.CreateOrUpdateTable(connection, Lookup.GetString(2080), columns, new[] {
                Lookup.GetString(1962)
            }, transaction);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetCountToday() {
            return GetCountForDay(DateTime.Now);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetCount(WorkStatus? workStatus = null) {
            var count = this.QueryConnection<long>((connection, transaction) => {
                if (workStatus.HasValue) {
                    return connection.Query<long>(Lookup.GetString(3424), new {
                        Status = workStatus
                    }, transaction).SingleOrDefault();
                }
                return connection.Query<long>(Lookup.GetString(3566), null, transaction).SingleOrDefault();
            }, true);
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkItem GetNextIdleWorkItem() {
            var workItem = this.QueryConnection<WorkItem>((connection, transaction) => {
                return connection.Query<WorkItem>(Lookup.GetString(3646), new {
                    Status = WorkStatus.None
                }, transaction).SingleOrDefault();
            }, true);
            return workItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ImportEmailAddresses(EmailData[] emailDatas) {
            var affected =  this.ExecuteConnection<int>((connection, transaction) => {
                var lastMessage = string.Empty;
                var lastUpTime = DateTime.Now;
                var records = from emailData in emailDatas
                              let address = emailData.Address
                              let emailParams = emailData.EmailParams
                              select new {
                                  Address = address, EmailParams = emailParams, Status = WorkStatus.None, LastMessage = lastMessage, LastUpTime = lastUpTime
                              };
                return connection.Execute(Lookup.GetString(3934), records, transaction);
            }, false);
            return affected;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<WorkItem> QueryWorkItems(WorkStatus? workStatus) {
            var workItems = this.QueryConnection<IEnumerable<WorkItem>>((connection, transaction) => {
                if (workStatus.HasValue)
                    return connection.Query<WorkItem>(Lookup.GetString(4280), new {
                        Status = workStatus
                    }, transaction);
                return connection.Query<WorkItem>(Lookup.GetString(4398), null, transaction);
            }, true);
            return workItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetWorkItemStatus(string address, WorkStatus workStatus, string message) {
            var updated =  this.ExecuteConnection<bool>((connection, transaction) => {
                    var now = DateTime.Now;
                    return connection.Execute(Lookup.GetString(4454), new {
                        Address = address, Status = workStatus, Message = message, LastUpTime = now
                    }, transaction) > 0;
            }, false);
            return updated;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkItem GetRandomWorkItem() {
            return this.QueryConnection<WorkItem>((connection, transaction) => {
                var ids = connection.Query<long>(Lookup.GetString(3778), null, transaction);
                var idArray = ids as long[] ?? ids.ToArray();
                if (idArray.Length == 0)
                    return null;
                var random = new Random(Guid.NewGuid().GetHashCode());
                var id = idArray.Length == 1 ? idArray[0] : idArray[random.Next(idArray.Length)];
                return connection.Query<WorkItem>(Lookup.GetString(3838), new {
                    Id = id
                }, transaction).SingleOrDefault();
            }, true);
        }
    }
}
