/*
 * Keeps the on/off value, counter and last-change time of a virtual device's outputs in a
 * per-device SQLite file and mirrors them into AbstractItemRegister objects. Connect creates the
 * folder, file, table and default rows, or adapts an existing table. TriggerOutput and
 * ResetCounter update the register at once and queue a database write in outputWriteList under its
 * lock. readOutputs drives the rest: its first call loads every register from the database, and
 * every call flushes the queue as one UPDATE per address. All SQL goes through ExecuteQuery, and
 * register updates also refresh the output's map icon and may publish over MQTT.
 */
using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace QuadeVik.AbstractItem.Device
{
    /// <summary>
    /// One connector serves one AbstractDevice, and its database file is named after that device.
    /// Output addresses in this class are 1-based, while table ids start at 0.
    /// </summary>
    class AbstractDeviceConnector
    {
        /// <summary>
        /// Supplies the device name, channel count, the output manager used for map items, and the
        /// MQTT flag and sender.
        /// </summary>
        AbstractDevice virtualDevice;
        /// <summary>
        /// Set true only at the end of Connect when nothing escaped its outer try, and set false
        /// only by Disconnect; no member here reads it.
        /// </summary>
        private bool _Connected = false;
        public bool Connected { get { return _Connected; } }
        /// <summary>
        /// Ends with a separator so that appending _DatabaseName gives the full file path.
        /// </summary>
        private string _DatabaseDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\QuadeVik.AbstractItem\\AbstractDevice\\";
        private string _DatabaseName = string.Empty;
        private string _DBFileNameLPRExtension;

        /// <summary>
        /// Sentinel for slot 2 of a pending entry and for db_WriteOutput, meaning "add the delta"
        /// instead of "set the counter"; a reset value equal to this number is therefore taken as
        /// no reset.
        /// </summary>
        private const int NO_COUNTER_RESET = -65000;


        /// <summary>
        /// Table and column names that every SQL statement in this class is built from.
        /// </summary>
        private string _dbVirtualDigitalOutputTable = "AbstractDeviceOutputTable";
        private string _dbVirtualDigitalOutputIDColumn = "id";
        private string _dbVirtualDigitalOutputValueColumn = "value";
        private string _dbVirtualDigitalOutputCounterColumn = "counter";
        private string _dbVirtualDigitalOutputLastChange = "lastchange";

        /// <summary>
        /// Pending database writes keyed by output address, holding {value, counter delta, absolute
        /// reset value or NO_COUNTER_RESET, unix seconds}. There is only one entry per address, so
        /// a later change before the next flush replaces the earlier value and time, while its
        /// delta is added to the queued delta, or to the queued reset value if there is one. It is
        /// also the lock object for every change path.
        /// </summary>
        private Dictionary<int, long[]> outputWriteList = new Dictionary<int, long[]>();

        /// <summary>
        /// Number of rows seeded into a new database, with ids 0 to 1999 (or one per channel where
        /// the device has more). CheckIfTableNeedsUpdate only looks for missing rows when the
        /// device has more channels than this.
        /// </summary>
        int _MaxCountInDatabase = 2000;

        /// <summary>
        /// Only stores the device and derives the file name; nothing touches the disk until
        /// Connect.
        /// </summary>
        public AbstractDeviceConnector(AbstractDevice virtualDevice)
        {
            this.virtualDevice = virtualDevice;
            this._DatabaseName = EscapeDeviceName(virtualDevice.DeviceName) + ".sqlite";
        }

        /// <summary>
        /// Every character other than ASCII letters, digits, '.', '_' and '-' becomes '_', e.g.
        /// "Gate 1/A" gives "Gate_1_A", so "a b" and "a/b" both map to the file "a_b.sqlite".
        /// </summary>
        string EscapeDeviceName(string deviceName)
        {
            return Regex.Replace(deviceName, @"[^a-zA-Z0-9._-]", "_");
        }


        /// <summary>
        /// Trigger the specific output.
        /// </summary>
        /// <param name="output">The output register you like to trigger</param>
        /// <param name="value">0 or 1</param>
        /// <param name="user">The user making the trigger</param>
        internal void TriggerOutput(AbstractItemRegister output, int value, string user)
        {
            // Any exception, including one thrown while reading the rule string, is swallowed, so
            // a failed trigger queues nothing and leaves the register unchanged.
            try
            {
                // For an inverted output the requested value is flipped before it is counted and
                // queued; e.g. a request of 1 becomes 0 and adds no activation.
                if (output.IsInverted)
                {
                    if (value == 0)
                    {
                        value = 1;
                    }
                    else
                    {
                        value = 0;
                    }
                }

                // An empty rule string selects the plain on/off path; any other string hands the
                // change to evaluateCounter.
                if (output.OutputCounterRule.Equals(string.Empty))
                {
                    // Without a rule the delta is 1 for "on" and 0 otherwise. It is added to the
                    // pending delta and then to the counter column on flush, so the counter counts
                    // activations.
                    int counterValue = 1;
                    if (value != 1)
                        counterValue = 0;

                    lock (outputWriteList)
                    {
                        DateTimeOffset dateTimeOffset = new DateTimeOffset(DateTime.Now);
                        long unixTimestampSeconds = dateTimeOffset.ToUnixTimeSeconds();

                        // Here a queued reset is dropped: slot 2 returns to NO_COUNTER_RESET, so
                        // the flush adds the accumulated delta to the stored counter instead of
                        // setting the reset value.
                        if (outputWriteList.ContainsKey(output.OutputAddress))
                        {
                            outputWriteList[output.OutputAddress][0] = value;
                            outputWriteList[output.OutputAddress][1] += counterValue;
                            outputWriteList[output.OutputAddress][2] = NO_COUNTER_RESET;
                            outputWriteList[output.OutputAddress][3] = unixTimestampSeconds;
                            // The register's CounterValue becomes this call's delta (0 or 1), not
                            // the running total the database keeps.
                            setOutputRegister(output, value, counterValue, DateTime.Now, user);
                        }
                        else
                        {
                            outputWriteList.Add(output.OutputAddress, new long[] { value, counterValue, NO_COUNTER_RESET, unixTimestampSeconds });
                            setOutputRegister(output, value, counterValue, DateTime.Now, user);
                        }
                    }
                }
                else
                {
                    // The boolean result is not used.
                    evaluateCounter(output, value, user);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Turns a trigger into a counter step and derives the output value from the counter and
        /// the rule; the value arrives already flipped by TriggerOutput for inverted outputs.
        /// evaluationResult is never changed, so the method returns false in every case.
        /// </summary>
        private bool evaluateCounter(AbstractItemRegister output, int value, string user)
        {
            bool evaluationResult = false;
            try
            {
                VirtualCounterRule rule = output.CounterRuleObject;
                int triggerValue = rule.Triggervalue;
                int resetCounterValue = NO_COUNTER_RESET;
                // Any nonzero value counts up by 1 and 0 counts down by 1.
                int counterValue = 1;
                if (value == 0)
                {
                    counterValue = -1;
                }

                // Clamps the step to 0 at the limits; only equality is tested, so a counter
                // already above MaxValue or below MinValue keeps moving.
                if (counterValue > 0)
                {
                    if (output.CounterValue == rule.MaxValue)
                        counterValue = 0;
                }
                else
                {
                    if (output.CounterValue == rule.MinValue)
                        counterValue = 0;
                }



                // Each rule compares the projected counter (current plus step) with Triggervalue;
                // e.g. GreaterThenOrEqual, trigger 3, counter 2, value 1 gives 3 >= 3 and output
                // 1, while Equals, trigger 5, counter 5, value 0 gives 4 and output 0. With no
                // matching rule the incoming value is kept.
                if (rule.TriggerRule == (int)AI_Action_Counter_EventsAction.TriggerRuleTypes.Equals)
                {//On Exact Value!
                    if (output.CounterValue + counterValue == triggerValue)
                    {
                        value = 1;
                        resetCounterValue = NO_COUNTER_RESET;
                    }
                    else
                    {
                        value = 0;
                    }
                }
                else if (rule.TriggerRule == (int)AI_Action_Counter_EventsAction.TriggerRuleTypes.NotEqual)
                {//While value is not!
                    if (output.CounterValue + counterValue == triggerValue)
                    {
                        value = 0;
                    }
                    else
                    {
                        value = 1;
                        resetCounterValue = NO_COUNTER_RESET;
                    }
                }
                else if (rule.TriggerRule == (int)AI_Action_Counter_EventsAction.TriggerRuleTypes.GreaterThenOrEqual)
                {//When value is bigger
                    if (output.CounterValue + counterValue >= triggerValue)
                    {
                        value = 1;
                        resetCounterValue = NO_COUNTER_RESET;
                    }
                    else
                    {
                        value = 0;
                    }
                }
                else if (rule.TriggerRule == (int)AI_Action_Counter_EventsAction.TriggerRuleTypes.LessThanOrEqual)
                {//When value is smaller
                    if (output.CounterValue + counterValue <= triggerValue)
                    {
                        value = 1;
                        resetCounterValue = NO_COUNTER_RESET;
                    }
                    else
                    {
                        value = 0;
                    }
                }
                // Only the delta goes to the pending write, because resetCounterValue is always
                // NO_COUNTER_RESET here. It is added to the pending delta, or to a reset value still
                // queued, so the database counter gets every step, while the register gets the
                // in-memory counter plus the delta.
                lock (outputWriteList)
                {
                    DateTimeOffset dateTimeOffset = new DateTimeOffset(DateTime.Now);
                    long unixTimestampSeconds = dateTimeOffset.ToUnixTimeSeconds();

                    if (outputWriteList.ContainsKey(output.OutputAddress))
                    {
                        outputWriteList[output.OutputAddress][0] = value;
                        if (outputWriteList[output.OutputAddress][2] == NO_COUNTER_RESET)
                            outputWriteList[output.OutputAddress][1] += counterValue;
                        else
                            outputWriteList[output.OutputAddress][2] += counterValue;
                        outputWriteList[output.OutputAddress][3] = unixTimestampSeconds;
                        setOutputRegister(output, value, output.CounterValue + counterValue, DateTime.Now, user);
                    }
                    else
                    {
                        // A new entry starts with this call's step as the delta and the sentinel
                        // in slot 2.
                        outputWriteList.Add(output.OutputAddress, new long[] { value, counterValue, resetCounterValue, unixTimestampSeconds });
                        setOutputRegister(output, value, output.CounterValue + counterValue, DateTime.Now, user);
                    }
                }
            }
            catch (Exception e)
            {
            }

            return evaluationResult;
        }

        /// <summary>
        /// Sets the counter back to the rule's ResetValue in the register at once and queues an
        /// absolute counter write for the next flush. There is no try/catch, so exceptions reach
        /// the caller.
        /// </summary>
        public void ResetCounter(AbstractItemRegister output, string user)
        {
            VirtualCounterRule rule = output.CounterRuleObject;
            int resetCounterValue = rule.ResetValue;
            int value = 0;
            // The output is switched on when the reset value already satisfies the rule, judged
            // only by equality with Triggervalue: Equals trigger 0, reset 0 gives 1; NotEqual
            // trigger 5, reset 0 gives 1; GreaterThenOrEqual trigger 5, reset 0 gives 0.
            if ((rule.Triggervalue == rule.ResetValue && rule.TriggerRule != (int)AI_Action_Counter_EventsAction.TriggerRuleTypes.NotEqual) ||
                (rule.Triggervalue != rule.ResetValue && rule.TriggerRule == (int)AI_Action_Counter_EventsAction.TriggerRuleTypes.NotEqual))
            {
                value = 1;
            }


            lock (outputWriteList)
            {
                DateTimeOffset dateTimeOffset = new DateTimeOffset(DateTime.Now);
                long unixTimestampSeconds = dateTimeOffset.ToUnixTimeSeconds();
                if (outputWriteList.ContainsKey(output.OutputAddress))
                {
                    // The whole entry is replaced: any queued delta is discarded and slot 2
                    // carries the absolute value; the value is not flipped for inverted outputs as
                    // TriggerOutput does.
                    outputWriteList[output.OutputAddress][0] = value;
                    outputWriteList[output.OutputAddress][1] = 0;
                    outputWriteList[output.OutputAddress][2] = resetCounterValue;
                    outputWriteList[output.OutputAddress][3] = unixTimestampSeconds;
                    // The register counter gets rule.ResetValue as the database does.
                    setOutputRegister(output, value, resetCounterValue, DateTime.Now, user);
                }
                else
                {
                    outputWriteList.Add(output.OutputAddress, new long[] { value, 0, resetCounterValue, unixTimestampSeconds });
                    setOutputRegister(output, value, resetCounterValue, DateTime.Now, user);
                }
            }
        }

        /// <summary>
        /// Called from readOutputs. The lock is held through all the database writes, so every
        /// change path blocks until the flush ends.
        /// </summary>
        private void doWriteOutputs()
        {
            int itemsToWrite = 0;
            lock (outputWriteList)
            {
                itemsToWrite = outputWriteList.Count;
                // One UPDATE, connection and transaction per address; slots 0 to 2 are narrowed to
                // int, and the timestamp stays long.
                foreach (int address in outputWriteList.Keys)
                {
                    db_WriteOutput(address, (int)outputWriteList[address][0], (int)outputWriteList[address][1], (int)outputWriteList[address][2], outputWriteList[address][3]);
                }
                // The queue is cleared even if a write failed, since ExecuteQuery only logs
                // errors, so a failed change is not retried.
                outputWriteList.Clear();
            }
        }




        /// <summary>
        /// Only clears the flag; no connection stays open between queries, so there is nothing to
        /// close.
        /// </summary>
        internal void Disconnect()
        {
            _Connected = false;
        }

        /// <summary>
        /// Sets Connected only after the file exists and was either initialised or checked.
        /// Failures inside ExecuteQuery are logged there and do not stop Connect, so Connected can
        /// be true with a table that was not created.
        /// </summary>
        internal void Connect()
        {
            try
            {
                if (!File.Exists(_DatabaseDirectory + _DatabaseName))
                {
                    QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Create new SQlite Database file @ " + _DatabaseDirectory + _DatabaseName, true);
                    // The built-in local Users group; the domain argument is not needed for a
                    // built-in account.
                    SecurityIdentifier sidAuthUsers = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                    DirectoryInfo dInfo;

                    DirectorySecurity dSecurity;

                    FileSystemAccessRule accessRule;

                    bool result;
                    // Permission errors are swallowed on their own, so the database file is still
                    // created when the ACL cannot be changed.
                    try
                    {
                        if (!Directory.Exists(_DatabaseDirectory))
                        {
                            dInfo = Directory.CreateDirectory(_DatabaseDirectory);
                        }
                        else
                        {
                            dInfo = new DirectoryInfo(_DatabaseDirectory);
                        }

                        //Retrieve Directory Security
                        dSecurity = dInfo.GetAccessControl();

                        // InheritOnly with both inheritance flags makes the Modify rule apply to
                        // files and subfolders created inside the folder, not to the folder
                        // itself, so ordinary users can write the database file made next.
                        accessRule = new FileSystemAccessRule(sidAuthUsers,
                                         FileSystemRights.Modify,
                                         InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                         PropagationFlags.InheritOnly, AccessControlType.Allow);

                        // Add merges the rule with any existing rule for the same group; the
                        // success flag is not checked.
                        dSecurity.ModifyAccessRule(AccessControlModification.Add, accessRule, out result);

                        //Set Directory Security
                        dInfo.SetAccessControl(dSecurity);
                    }
                    catch (Exception ex)
                    {

                    }
                    // Opening a connection to a file that does not exist creates it; the table is
                    // then made by ExecuteQuery on its own connections.
                    using (SQLiteConnection cnn = new SQLiteConnection(GetConnectionVirtualDevice(true)))
                    {
                        cnn.Open();  //Creates the new Sqlite db file
                        cnn.Close();//you need also to lock (free) the file for other connection
                        try
                        {
                            cnn.Dispose();
                        }
                        catch (Exception ex) { }
                        db_VirtualIO_CreateDatabase();
                    }
                }
                else
                {
                    CheckIfTableNeedsUpdate();

                }
            }
            catch (Exception e)
            {
                QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Failed to create database!\t" + e.Message, true);
                return;
            }
            _Connected = true;
        }

        /// <summary>
        /// Run instead of table creation when the file already exists, so older files are upgraded
        /// in place.
        /// </summary>
        private void CheckIfTableNeedsUpdate()
        {
            string query = "PRAGMA table_info(" + _dbVirtualDigitalOutputTable + ");";
            DataSet ds = ExecuteQuery(query, false);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count < 4)
            {
                QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("We need to update the Table structure to have changed time compatibility!");
                string query2 = "ALTER TABLE " + _dbVirtualDigitalOutputTable + " ADD " + _dbVirtualDigitalOutputLastChange + " INTEGER default '" + (0).ToString() + "' ;";
                ExecuteQuery(query2, true);
            }

            if (_MaxCountInDatabase < virtualDevice.ChannelCount)
            {
                //Found out if we have at least enough channels in database...
                ds = ExecuteQuery("select " + _dbVirtualDigitalOutputIDColumn + " from " + _dbVirtualDigitalOutputTable + ";", false);
                // Rows hold ids 0 to count-1. A failed query counts as enough rows, so none is added twice.
                int outputs_in_database = ds.Tables.Count > 0 ? ds.Tables[0].Rows.Count : virtualDevice.ChannelCount;
                // New ids run from the current row count up to ChannelCount - 1; e.g. 2000 rows
                // and 2500 channels add ids 2000 to 2499.
                if (virtualDevice.ChannelCount > outputs_in_database)
                {
                    int num_new_channels = virtualDevice.ChannelCount - outputs_in_database;
                    QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("We need to add some Database channels... from " + outputs_in_database.ToString() + " adding " + num_new_channels + " channels");
                    db_AddDefaultOutputEntries(outputs_in_database, virtualDevice.ChannelCount);
                }
            }
        }

        /// <summary>
        /// Both callers pass true, so every connection string carries New=True.
        /// </summary>
        private string GetConnectionVirtualDevice(bool isNew)
        {
            return "Data Source=" + _DatabaseDirectory + _DatabaseName + ";Version=3;New=" + isNew.ToString() + ";Compress=True;";
        }

        private void db_VirtualIO_CreateDatabase()
        {
            // id has no PRIMARY KEY or UNIQUE constraint, so the "insert or replace" in
            // db_AddDefaultOutputEntries has no conflict to resolve and always adds a row.
            string query = "CREATE  TABLE '" + _dbVirtualDigitalOutputTable + "' ('" + _dbVirtualDigitalOutputIDColumn + "' INTEGER NOT NULL, '" + _dbVirtualDigitalOutputValueColumn + "' INTEGER DEFAULT '0', '" + _dbVirtualDigitalOutputCounterColumn + "' INTEGER DEFAULT '0', '" + _dbVirtualDigitalOutputLastChange + "' INTEGER DEFAULT '" + (0).ToString() + "');\n";
            ExecuteQuery(query, true);

            // Seeds the larger of 2000 and ChannelCount rows; e.g. 16 channels give ids 0 to 1999,
            // 2500 channels give ids 0 to 2499.
            db_AddDefaultOutputEntries(0, Math.Max(_MaxCountInDatabase, virtualDevice.ChannelCount));
        }

        /// <summary>
        /// length is the exclusive end id, not a row count: (2000, 2500) adds ids 2000 to 2499.
        /// Each row is a separate statement and transaction, and all rows share one timestamp taken
        /// before the loop.
        /// </summary>
        internal void db_AddDefaultOutputEntries(int start, int length)
        {
            DateTimeOffset dateTimeOffset = new DateTimeOffset(DateTime.Now);
            long unixTimestampSeconds = dateTimeOffset.ToUnixTimeSeconds();
            for (int i = start; i < length; i++)
            {
                string query = "insert or replace into " + _dbVirtualDigitalOutputTable + " ('" + _dbVirtualDigitalOutputIDColumn + "','" + _dbVirtualDigitalOutputValueColumn + "','" + _dbVirtualDigitalOutputCounterColumn + "','" + _dbVirtualDigitalOutputLastChange + "') values ('" + i.ToString() + "', '0', '0', '" + unixTimestampSeconds.ToString() + "');\n";
                ExecuteQuery(query, true);
            }
        }


        /// <summary>
        /// Opens a fresh connection per call; writes run in their own transaction and return an
        /// empty DataSet, reads fill the DataSet through an adapter. On any exception the error is
        /// logged and the DataSet is returned empty or partly filled, never null.
        /// </summary>
        private DataSet ExecuteQuery(string txtQuery, bool isWrite)
        {
            DataSet ds = new DataSet();
            try
            {
                using (SQLiteConnection cnn = new SQLiteConnection(GetConnectionVirtualDevice(true)))
                {
                    if (cnn.State != ConnectionState.Open)
                    {
                        cnn.Open();
                    }
                    using (SQLiteCommand mycommand = new SQLiteCommand(cnn))
                    {
                        if (isWrite)
                        {
                            using (SQLiteTransaction mytransaction = cnn.BeginTransaction())
                            {
                                mycommand.CommandText = txtQuery;
                                mycommand.ExecuteNonQuery();
                                // Save the changes to the DB
                                mytransaction.Commit();
                            }
                        }
                        else
                        {
                            using (SQLiteDataAdapter Sda = new SQLiteDataAdapter(txtQuery, cnn))
                            {
                                ds.Reset();
                                Sda.Fill(ds);
                            }
                        }
                    }
                    cnn.Close();
                }
            }
            catch (Exception e) { QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("EX in ExecuteQuery " + e.Message); }
            return ds;
        }


        /// <summary>
        /// Returns a maxAddress x 3 array of value, counter and lastchange. Exceptions are not
        /// caught here and reach readOutputs' caller.
        /// </summary>
        private long[,] db_ReadOutput(int maxAddress)
        {
            // SQLite applies the id column's INTEGER affinity to the quoted literal, so "id <
            // '16'" is a numeric comparison.
            string query = "select " + _dbVirtualDigitalOutputValueColumn + "," + _dbVirtualDigitalOutputCounterColumn + "," + _dbVirtualDigitalOutputLastChange + " from " + _dbVirtualDigitalOutputTable + " where " + _dbVirtualDigitalOutputIDColumn + "<'" + maxAddress.ToString() + "'; ";
            // Slots for rows the query does not return stay 0, which readOutputs reads as off,
            // counter 0 and no change time.
            long[,] arr = new long[maxAddress, 3];
            DataSet ds = ExecuteQuery(query, false);
           
                // DataSet.GetXml uses the default names NewDataSet for the root and Table for each
                // row, which the XPath lookups below depend on; with no rows the list is empty and
                // the array stays all zeros.
                XmlDocument document = new XmlDocument();
                byte[] bytes = Encoding.Default.GetBytes(ds.GetXml());
                string utf8 = Encoding.UTF8.GetString(bytes);
                document.LoadXml(utf8);
                XmlNode rootNode = document.SelectSingleNode("NewDataSet");
                XmlNodeList rows = rootNode.SelectNodes("Table");
                int tmpCounter = 0;

                // Row position, not the id column, decides the array slot, so the i-th returned
                // row is taken as id i.
                foreach (XmlNode row in rows)
                {
                    arr[tmpCounter, 0] = int.Parse(row.SelectSingleNode(_dbVirtualDigitalOutputValueColumn).InnerText);
                    arr[tmpCounter, 1] = int.Parse(row.SelectSingleNode(_dbVirtualDigitalOutputCounterColumn).InnerText);
                    arr[tmpCounter, 2] = long.Parse(row.SelectSingleNode(_dbVirtualDigitalOutputLastChange).InnerText);
                    tmpCounter++;
                }
           
            return arr;
        }
     

        /// <summary>
        /// With a reset value the counter is set to it and the delta is ignored; otherwise the
        /// delta is added inside SQL to the stored counter. Address 1 maps to id 0; e.g. address 1,
        /// value 1, delta 1 gives "SET value = '1', counter = counter + 1, lastchange = '…' WHERE
        /// id = '0'".
        /// </summary>
        private void db_WriteOutput(int address, int value, int counter, int resetCounterValue, long unixTimestampSeconds)
        {
            StringBuilder query = new StringBuilder();
            query.Append("update ");
            query.Append(_dbVirtualDigitalOutputTable + " SET ");
            query.Append(_dbVirtualDigitalOutputValueColumn + " = '" + value.ToString() + "', ");
            if (resetCounterValue != NO_COUNTER_RESET)
            {
                query.Append(_dbVirtualDigitalOutputCounterColumn + " = '" + resetCounterValue.ToString() + "', ");
            }
            else
            {
                query.Append(_dbVirtualDigitalOutputCounterColumn + " = " + _dbVirtualDigitalOutputCounterColumn + " + " + counter.ToString() + ", ");
            }
            query.Append(_dbVirtualDigitalOutputLastChange + " = '" + unixTimestampSeconds.ToString() + "' ");
            query.Append("WHERE " + _dbVirtualDigitalOutputIDColumn + " = '" + (address - 1).ToString() + "' ;\n");
            ExecuteQuery(query.ToString(), true);
        }

        /// <summary>
        /// The periodic pump: the first call copies the database into the registers, and every call
        /// then flushes queued writes. Only the list size bounds the read, so each OutputAddress
        /// must lie between 1 and the list count.
        /// </summary>
        internal void readOutputs(List<AbstractItemRegister> outputRegisterList)
        {
            if (isDirtyData)
            {
                long[,] res = db_ReadOutput(outputRegisterList.Count);
                foreach (AbstractItemRegister output in outputRegisterList)
                {
                    long unixtimestampReceived = res[output.OutputAddress - 1, 2];
                    DateTime lastChange = DateTime.MinValue;
                    // A stored 0 means no change time is known and is shown as DateTime.MinValue.
                    if (unixtimestampReceived != 0)
                    {
                        // The DateTime from DateTimeOffset has Kind Unspecified, which ToLocalTime
                        // below treats as UTC and converts to local time.
                        lastChange = DateTimeOffset.FromUnixTimeSeconds(unixtimestampReceived).DateTime;
                    }

                    setOutputRegister(output, (int)res[output.OutputAddress - 1, 0], (int)res[output.OutputAddress - 1, 1], lastChange.ToLocalTime(), "Abstract Item Database");

                }
                // Never set back to true in this class, so the database is read once per connector
                // and the registers are then kept current by the change paths.
                isDirtyData = false;
            }
            doWriteOutputs();
        }

        /// <summary>
        /// Starts true so that the first readOutputs loads the stored state before any queued write
        /// is flushed.
        /// </summary>
        bool isDirtyData = true;



        /// <summary>
        /// Applies a value, counter and change time to a register and, on first use or a change of
        /// the shown state, refreshes the map item and may publish over MQTT. Counter and change
        /// time are written on every call, even when the state does not change.
        /// </summary>
        private void setOutputRegister(AbstractItemRegister registerToSet, int outputValue, int counter, DateTime lastChange, string user)
        {
            // tmpValue is the shown state, flipped for inverted outputs; it is what gets compared
            // with IsActiveState, while setIsActiveState receives the unflipped outputValue.
            int tmpValue = outputValue;
            if (registerToSet.IsInverted)
            {
                if (outputValue == 0)
                {
                    tmpValue = 1;
                }
                else
                {
                    tmpValue = 0;
                }
            }
            registerToSet.CounterValue = counter;
            DateTime oldChangedTime = registerToSet.LastChangedDateTime;
            registerToSet.LastChangedDateTime = lastChange;
            // The first call for a register sets its state without an earlier time and publishes
            // it whatever the previous state was.
            if (!registerToSet.IsInitialized)
            {
                registerToSet.setIsActiveState(outputValue, user, DateTime.MinValue);
                QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Initialize DeviceID= " + virtualDevice.DeviceName + " - Output Status " + registerToSet.OutputName + " to " + registerToSet.IsActiveStateString);
                try
                {
                    // The configured item is looked up by id and kind, then replaced by the output
                    // manager's item with the same FQID; icon and context-menu events go out only
                    // when the icon key differs. Any failure here is swallowed.
                    VideoOS.Platform.Item tmpOutputItem = VideoOS.Platform.Configuration.Instance.GetItem(registerToSet.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                    tmpOutputItem = virtualDevice.DeviceManager.OutputManager.GetItem(tmpOutputItem.FQID);

                    if (registerToSet.IsActiveState == 1)
                    {
                        if (!tmpOutputItem.MapIconKey.Equals(registerToSet.GetAvailableActiveIcon()))
                        {
                            tmpOutputItem.MapIconKey = registerToSet.GetAvailableActiveIcon();
                            tmpOutputItem.ContextMenu = registerToSet.ContectMenu;
                            VideoOS.Platform.Background.EventServerControl.Instance.ItemStatusChanged(tmpOutputItem);
                            VideoOS.Platform.Background.EventServerControl.Instance.ItemContextMenuChanged(tmpOutputItem);
                        }
                    }
                    else
                    {
                        if (!tmpOutputItem.MapIconKey.Equals(registerToSet.GetAvailableNormalIcon()))
                        {
                            tmpOutputItem.MapIconKey = registerToSet.GetAvailableNormalIcon();
                            tmpOutputItem.ContextMenu = registerToSet.ContectMenu;
                            VideoOS.Platform.Background.EventServerControl.Instance.ItemStatusChanged(tmpOutputItem);
                            VideoOS.Platform.Background.EventServerControl.Instance.ItemContextMenuChanged(tmpOutputItem);
                        }
                    }
                }
                catch (Exception e) { }

                // Publishes on initialisation; a failure is logged and does not stop the update.
                if (virtualDevice.MQTTEnabled)
                {
                    try
                    {
                        virtualDevice.sendMQTT(registerToSet);
                    }
                    catch (Exception e)
                    {
                        QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Exception in publishing MQTT: " + e.Message);
                    }
                }
            }
            else if (registerToSet.IsActiveState != tmpValue)
            {


                // MQTT is published when the displayed state (the value after inversion) differs
                // from the current one, which holds in this branch for inverted outputs too.
                bool wasInitialized = !(registerToSet.IsActiveState == tmpValue);


                // oldChangedTime, read before LastChangedDateTime was overwritten, is passed on
                // and logged as the time the previous state began.
                registerToSet.setIsActiveState(outputValue, user, oldChangedTime);
                QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("DeviceID= " + virtualDevice.DeviceName + " - Output Status " + registerToSet.OutputName + " changed to " + registerToSet.IsActiveStateString + ". It was in the previous state since " + oldChangedTime.ToString());

                try
                {
                    VideoOS.Platform.Item tmpOutputItem = VideoOS.Platform.Configuration.Instance.GetItem(registerToSet.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                    tmpOutputItem = virtualDevice.DeviceManager.OutputManager.GetItem(tmpOutputItem.FQID);
                    if (registerToSet.IsActiveState == 1)
                    {
                        if (!tmpOutputItem.MapIconKey.Equals(registerToSet.GetAvailableActiveIcon()))
                        {
                            tmpOutputItem.MapIconKey = registerToSet.GetAvailableActiveIcon();
                            tmpOutputItem.ContextMenu = registerToSet.ContectMenu;
                            VideoOS.Platform.Background.EventServerControl.Instance.ItemStatusChanged(tmpOutputItem);
                            VideoOS.Platform.Background.EventServerControl.Instance.ItemContextMenuChanged(tmpOutputItem);
                        }
                    }
                    else
                    {
                        if (!tmpOutputItem.MapIconKey.Equals(registerToSet.GetAvailableNormalIcon()))
                        {
                            tmpOutputItem.MapIconKey = registerToSet.GetAvailableNormalIcon();
                            tmpOutputItem.ContextMenu = registerToSet.ContectMenu;
                            VideoOS.Platform.Background.EventServerControl.Instance.ItemStatusChanged(tmpOutputItem);
                            VideoOS.Platform.Background.EventServerControl.Instance.ItemContextMenuChanged(tmpOutputItem);
                        }
                    }
                    // Status and context-menu events go out on every state change, in addition to
                    // the pair above when the icon key changed.
                    VideoOS.Platform.Background.EventServerControl.Instance.ItemStatusChanged(tmpOutputItem);
                    VideoOS.Platform.Background.EventServerControl.Instance.ItemContextMenuChanged(tmpOutputItem);
                }
                catch (Exception ed) { }

                if (virtualDevice.MQTTEnabled && wasInitialized)
                {
                    try
                    {
                        virtualDevice.sendMQTT(registerToSet);
                    }
                    catch (Exception e)
                    {
                        QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Exception in publishing MQTT: " + e.Message);
                    }
                }
            }

        }
    }
}
