/*
 * Base class for device drivers: a subclass supplies Open, Read of one block, Write and Close, and
 * the methods here turn each block read into variable values. Start runs Read on a timer every
 * Main.ReadHz milliseconds. Read and ReadAll both go through ReadGroups, which reads each group's
 * words under one static lock, slices them per Data, applies the Data's Method, and stores the
 * result on the Data and in the shared Factory.Instance.readEventArgs. It then raises
 * EquipReadData once for the device, and any exception in that pass goes to OnExcept instead of
 * the timer thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Zenrolor.Equips.BaseInfo;

namespace Zenrolor.Equips
{
    /// <summary>
    /// 设备基类：设备插件实现 Open、Read、Write、Close，其余读取流程在此完成
    /// </summary>
    public abstract class BaseEquip
    {
        public delegate void ReadDataHandler(object sender, ReadEventArgs e);
        public delegate void ExceptHandler(object sender, Exception ex);

        /// <summary>
        /// 数据读取完成事件
        /// </summary>
        public event ReadDataHandler EquipReadData;
        /// <summary>
        /// 读取异常事件
        /// </summary>
        public event ExceptHandler OnExcept;

        // Readings of every device go into the one shared dictionary, so reads never overlap.
        private static readonly object readLock = new object();
        /// <summary>
        /// Null while stopped; Start replaces it and Stop disposes it.
        /// </summary>
        private Timer timer;

        public string Name { get; set; } = string.Empty;
        public string Project { get; set; } = string.Empty;
        public Main Main { get; set; } = new Main();
        public Dictionary<string, Group> Group { get; set; } = new Dictionary<string, Group>();

        public abstract bool Open();
        public abstract bool Read(string block, int start, int len, out object[] buff);
        public abstract bool Write(int block, int start, object[] buff);
        public abstract void Close();

        /// <summary>
        /// 读取自动读取且可读的数据块
        /// </summary>
        public void Read()
        {
            ReadGroups(true);
        }

        /// <summary>
        /// 读取所有数据块
        /// </summary>
        public void ReadAll()
        {
            ReadGroups(false);
        }

        /// <summary>
        /// 按 Main.ReadHz 毫秒的间隔开始读取
        /// </summary>
        public void Start()
        {
            // Stopping first means a second Start call replaces the running timer rather than
            // adding another one.
            Stop();
            // A due time of 0 reads at once on a thread-pool callback, then every ReadHz ms, so
            // the default of 1000 reads once a second; callbacks that overrun the period wait on
            // readLock.
            timer = new Timer(state => Read(), null, 0, Main.ReadHz);
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        private void ReadGroups(bool autoOnly)
        {
            try
            {
                lock (readLock)
                {
                    ReadEventArgs args = Factory.Instance.readEventArgs;
                    foreach (Group group in Group.Values)
                    {
                        // Only timed reads skip groups; a group with IsAutoRead false or Access
                        // Write is still read by ReadAll.
                        if (autoOnly && (!group.IsAutoRead || (group.Access & FileAccess.Read) == 0))
                            continue;
                        object[] buff;
                        // A failed block read skips the group quietly, so its Data keep their
                        // previous Value and ReadTime.
                        if (!Read(group.Block, group.Start, group.Len, out buff))
                            continue;
                        foreach (Data data in group.Data.Values)
                        {
                            object[] words = new object[data.Len];
                            // Data.Start is an offset into this group's buffer: Start 3 and Len 2
                            // take buff[3] and buff[4]. A range past the buffer throws, and the
                            // catch below ends the whole pass.
                            Array.Copy(buff, data.Start, words, 0, data.Len);
                            data.LastBeforeMathValue = words;
                            // A one-word variable yields the word itself, for example 5; a longer
                            // one yields the array, for example {5, 6}.
                            object value = data.Len == 1 ? words[0] : words;
                            if (!string.IsNullOrWhiteSpace(data.Method))
                                value = Factory.Instance.getDataAfterMethod(words, data.RunName);
                            data.Value = value;
                            data.ReadTime = DateTime.Now;
                            args.Data[data.KeyName] = value;
                        }
                    }
                    // Raised even when every group was skipped; args also carries entries stored
                    // earlier by other devices.
                    EquipReadData?.Invoke(this, args);
                }
            }
            catch (Exception ex)
            {
                OnExcept?.Invoke(this, ex);
            }
        }
    }
}
