/*
 * Counts mail-filter events per calendar day and keeps an all-time total alongside them.
 * StatisticData is the unit: a date plus three float counters (missed junk, false positives, new
 * mail) that can be summed, written to a binary stream or turned into a colon-separated string.
 * StatisticManager takes events from the message processor and from the user's delete or recover
 * actions. It adds each one-count record into both the total and a per-day bucket, then writes the
 * buckets to a versioned file and the total to the database property STATISTICS. open must run on
 * an open connection before the counts reflect stored data.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;

using _veltavo.org.messaging;
using _veltavo.org.util;
using renraVia.org.JMController;
using renraVia.org.JMController.database;
using renraVia.org.jcCore.factory;

namespace renraVia.org.jcCore.messaging
{
    /// <summary>
    /// One counter set, used both for a single event (one field set to 1) and as a sum of many
    /// events.
    /// </summary>
    public class StatisticData
    {
        private float _nRecon;
        private float _count;
        private float _falsePositive;
        private DateTime _date;

        public StatisticData()
        {
            _date = DateTime.Now;
            _nRecon = 0;
            _falsePositive = 0;
            _count = 0;
        }
        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        public float NotRecon
        {
            get { return _nRecon; }
        }

        public float FalsePositiv
        {
            get
            {
                return _falsePositive;
            }
        }

        public float Count
        {
            get
            {
                return _count;
            }
        }

        public float GoodCount
        {
            get
            {
                return _nRecon;
            }
        }

        public float JunkCount
        {
            get
            {
                return _falsePositive;
            }
        }

        public StatisticData(float nRecon, float falsePositive, float count)
        {
            _date = DateTime.Now;
            _nRecon = nRecon;
            _falsePositive = falsePositive;
            _count = count;
        }

        /// <summary>
        /// Adds the other record's counters in place and keeps this record's date, so a day bucket
        /// keeps the timestamp of its first event.
        /// </summary>
        public void Add(StatisticData sd)
        {
            _nRecon += sd._nRecon;
            _falsePositive += sd._falsePositive;
            _count += sd._count;
        }

        /// <summary>
        /// Writes 20 bytes: the date ticks as an 8-byte long, then the three counters as 4-byte
        /// floats, in the exact order create reads them.
        /// </summary>
        public void writeInto(BinaryWriter bw)
        {
            bw.Write(_date.Ticks);
            bw.Write(_nRecon);
            bw.Write(_falsePositive);
            bw.Write(_count);

        }
        /// <summary>
        /// Same "notRecon:falsePositive:count" layout that StringToStatisticData parses.
        /// </summary>
        public override string ToString()
        {
            return _nRecon.ToString()+":"+_falsePositive.ToString()+":"+_count.ToString();
        }
        /// <summary>
        /// Reads one record written by writeInto. If the stream fails partway, the error is only
        /// logged and the partly filled record is returned, with unread fields keeping their
        /// defaults (zero counters, current time as date).
        /// </summary>
        public static StatisticData create(BinaryReader br)
        {
            StatisticData sd = new StatisticData();
            try
            {
                long l = br.ReadInt64();
                sd._date = new DateTime(l);
                sd._nRecon = br.ReadSingle();
                sd._falsePositive = br.ReadSingle();
                sd._count = br.ReadSingle();
            }
            catch (Exception e)
            {
                Logger.log("StatisticData create", e);
            }
            return sd;
        }
    }

    public class StatisticManager
    {
        public static Version VERSION = new Version(1, 3, 0);

        /// <summary>
        /// Day buckets keyed by a boxed long built from the date, each holding the running
        /// StatisticData for that day.
        /// </summary>
        Hashtable _dataTable;
        /// <summary>
        /// Set by every putStatistic and cleared by load and save, so close writes the file only
        /// when something changed since then.
        /// </summary>
        bool _hasChanged;
        DateTime _created;
        /// <summary>
        /// All-time totals mirrored to the STATISTICS database property; Reset does not clear them.
        /// </summary>
        StatisticData _databaseStatistic;
        StatisticData _initialTraining;
        JunkMessagesController _engine;
        JCConnection _currentDatabase;

        /// <summary>
        /// Subscribes to the processor's events so every classified message is counted and a
        /// finished run pushes the totals to the database; open must still be called to load stored
        /// data.
        /// </summary>
        public StatisticManager(JCConnection connection, NewMessageProcessor nmm)
        {
            _currentDatabase = connection;
            _dataTable = new Hashtable();
            _created = DateTime.Now;
            _databaseStatistic = new StatisticData();
            _engine = nmm.JMC;
            nmm.OnHasUpdate += new OnClassifyedMessageUpdate(nmm_OnHasUpdate);
            nmm.OnHasFinished += new OnFinish(nmm_OnHasFinished);
        }
        /// <summary>
        /// Order matters: load replays the file through putStatistic, which also adds each record
        /// into _databaseStatistic, and the STATISTICS property read afterwards replaces that total
        /// when it exists.
        /// </summary>
        public void open()
        {
            if (!_currentDatabase.isOpen)
            {
                throw new Exception("StatisticManager needs a valid open Database!");
            }
            load();
            string s = _currentDatabase.GetProperty("STATISTICS");
            if (s != null)
            {
                _databaseStatistic = StringToStatisticData(s);
            }
        }

        /// <summary>
        /// Expects at least three colon-separated numbers; fewer parts or a non-numeric part
        /// throws. For "3:1:40", NotRecon is 3, FalsePositiv 1 and Count 40, and the result is
        /// dated now.
        /// </summary>
        private StatisticData StringToStatisticData(string data)
        {
            string[] st;
            float f1, f2, f3;

            st = data.Split(':');
            f1 = float.Parse(st[0]);
            f2 = float.Parse(st[1]);
            f3 = float.Parse(st[2]);
            return new StatisticData(f1, f2, f3);
        
        }


        /// <summary>
        /// The connection, the files and the logger may already be finalized here, so a failed
        /// save is dropped; an exception leaving a finalizer would end the process.
        /// </summary>
        ~StatisticManager()
        {
            try
            {
                close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The first record for a day is stored as the bucket itself, and later records for that
        /// day are added into it.
        /// </summary>
        private void putStatistic(StatisticData data)
        {
            if (_databaseStatistic != null)
            {
                _databaseStatistic.Add(data);
            }
            DateTime dt = data.Date;
            // Packs the calendar day into one number: month 3 and day 7 add 307 to year*10000, so
            // each day maps to one distinct key.
            long l = dt.Year * 10000 + dt.Month * 100 + dt.Day;
            StatisticData sdS = (StatisticData)_dataTable[l];
            if (sdS == null)
            {
                _dataTable.Add(l, data);
            }
            else
            {
                sdS.Add(data);
            }
            _hasChanged = true;
        }

        /// <summary>
        /// Counts junk the filter missed: the first counter rises only when the engine reports the
        /// message as GOOD, and other results add nothing.
        /// </summary>
        public void DeleteAsSpam(Message aMessage)
        {
            if (_engine.IsMessageTrained(aMessage) == mood.GOOD)
            {
                StatisticData ndt = new StatisticData(1, 0, 0);
                putStatistic(ndt);
            }
        }

        /// <summary>
        /// Counts wrongly flagged mail: the second counter rises only when the engine reports the
        /// message as JUNK.
        /// </summary>
        public void RecoverFromSpam(Message aMessage)
        {
            if (_engine.IsMessageTrained(aMessage) == mood.JUNK)
            {
                StatisticData ndt = new StatisticData(0, 1, 0);
                putStatistic(ndt);
            }
        }

        public void CountNewMail()
        {
            StatisticData ndt = new StatisticData(0, 0, 1);
            putStatistic(ndt);
        }

        #region properties

        public DateTime CreateTime
        {
            get
            {
                return _created;
            }
        }

        /// <summary>
        /// Sums every bucket whose Date is strictly later than now minus days; days 0 uses
        /// DateTime(0) and so takes every bucket. With days 7, a bucket whose first event was 8
        /// days ago is left out. The sum is a new record, so changing it leaves the buckets
        /// untouched.
        /// </summary>
        public StatisticData search(int days)
        {
            DateTime fromDate = DateTime.Now;
            fromDate = fromDate.AddDays(-1 * days);
            if (days == 0)
            {
                fromDate = new DateTime(0);
            }
            StatisticData sd = new StatisticData();
            foreach (StatisticData ndt in _dataTable.Values)
            {
                if (ndt.Date > fromDate)
                {
                    sd.Add(ndt);
                }
            }
            return sd;
        }
        /// <summary>
        /// Clears only the day buckets and the creation time, then writes the empty file at once;
        /// save still writes the unchanged all-time total back to the database.
        /// </summary>
        public void Reset()
        {
            _dataTable = new Hashtable();
            _created = DateTime.Now;
            save();
        }

        /// <summary>
        /// The file holds a version string, the creation ticks, a record count and then that many
        /// records. A missing file, or a version other than VERSION, is only logged and keeps the
        /// current buckets and creation time.
        /// </summary>
        private void load()
        {
            FileStream fileStream = null;
            try
            {
                 Logger.log("loading settings");
                fileStream = new System.IO.FileStream(jcFactory.ApplicationData["STATTINF"], System.IO.FileMode.Open);
                BinaryReader br = new BinaryReader(fileStream);
                Version loadVersion = new Version(br.ReadString());
                if (loadVersion != VERSION)
                {
                    throw new Exception("Invalid Statistic RenraVia.NAME Setting version!");
                }
                _created = new DateTime(br.ReadInt64());
                int count = br.ReadInt32();
                _dataTable = new Hashtable();
                for (int i = 0; i < count; i++)
                {
                    StatisticData statistik = StatisticData.create(br);
                    putStatistic(statistik);
                }
                fileStream.Close();
                // putStatistic set the flag for every replayed record, yet the data now matches
                // the file.
                _hasChanged = false;
            }
            catch (FileNotFoundException e1)
            {
                Logger.log("Setting Manager " + e1.ToString());
            }
            catch (Exception e)
            {
                Logger.log("Setting Manager " + e.ToString());
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// The finalizer also calls this.
        /// </summary>
        public void close()
        {
            if(_hasChanged)
            {
                save();
            }
        }
        /// <summary>
        /// Uses the same colon layout that open parses back with StringToStatisticData.
        /// </summary>
        private void storeDatabaseStatistsic()
        {
            if (_databaseStatistic != null)
            {
                string sdata = _databaseStatistic.NotRecon + ":" + _databaseStatistic.FalsePositiv + ":" + _databaseStatistic.Count;
                _currentDatabase.SetProperty("STATISTICS", sdata);
            }
        }

        public StatisticData DatabaseStatistic
        {
            get
            {
                return _databaseStatistic;
            }
        }

        /// <summary>
        /// Stores the good and junk training counts with the current ticks in the third slot, plus
        /// the engine's token options as text.
        /// </summary>
        public void MakeTrainingSnapShot()
        {
            string sdata = _engine.GoodMessagesCount + ":" +
                    _engine.JunkMessagesCount + ":" + DateTime.Now.Ticks;
            _currentDatabase.SetProperty("TRAINING_INIT", sdata);

            _currentDatabase.SetProperty("USE_DOUBLETOKEN",_engine.UseDoubleTokens + "");
            _currentDatabase.SetProperty("Use_TokenDegenerator", _engine.UseTokenDegenerator + "");
            _currentDatabase.SetProperty("Use_BNR", _engine.UseBNR + "");
            _currentDatabase.SetProperty("USE_FEATURES", _engine.UseFeatures + "");
        }

        public StatisticData InitialTrainingStatistic
        {
            get {
                // Read from the database once and then cached; without a TRAINING_INIT property an
                // all-zero record dated now is used.
                if (_initialTraining == null)
                {
                    string s = _currentDatabase.GetProperty("TRAINING_INIT");
                    if (s != null)
                    {
                        _initialTraining = StringToStatisticData(s);
                        // The third field holds ticks, read whole into the snapshot's Date; Count
                        // itself still carries that tick value as a float.
                        _initialTraining.Date = new DateTime(long.Parse(s.Split(':')[2]));
                    }
                    else
                    {
                        _initialTraining = new StatisticData();
                    }
                }
                return _initialTraining;
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file, and the layout matches what load reads; the
        /// database total is stored first.
        /// </summary>
        public void save()
        {
            Logger.log("save Statisticts ");
            storeDatabaseStatistsic();
            FileStream fileStream = new System.IO.FileStream(jcFactory.ApplicationData["STATTINF"], System.IO.FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fileStream);
            bw.Write(VERSION.ToString());
            bw.Write(_created.Ticks);
            bw.Write(_dataTable.Count);
            foreach (StatisticData sdata in _dataTable.Values)
            {
                sdata.writeInto(bw);
            }
            fileStream.Flush();
            fileStream.Close();
            _hasChanged = false;
            Logger.log("saved");
        }
        #endregion

        /// <summary>
        /// Each update from the processor counts as one new mail.
        /// </summary>
        private void nmm_OnHasUpdate(ClassifiedMessage aMessage)
        {
            CountNewMail();
        }

        /// <summary>
        /// Only a FOR_FINISH run pushes the total to the database; other finish types leave it to
        /// save.
        /// </summary>
        private void nmm_OnHasFinished(FinishType type)
        {
            if (type == FinishType.FOR_FINISH)
            {
                storeDatabaseStatistsic();
            }
        }
    }
}
