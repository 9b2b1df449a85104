/*
 * Tracks the state of one download or upload: the total size, the bytes done so far, elapsed time,
 * transfer speed, and success, loss or stop flags with an error reason. A caller sets Size when
 * the transfer begins, feeds each finished chunk to AddDidSize, and reads Percent, Speed or
 * SpeedString for display. Elapsed time runs on two clocks: DidTime, reset whenever Size is
 * assigned, drives TotalSeconds and TotalMilliseconds, while a Stopwatch drives Speed. Start and
 * Stop control only the Stopwatch, and Stop also raises ForceStop.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Web;
using System.Web.Script.Serialization;
using System.IO.Compression;

namespace SELDABEX
{
    /// <summary>
    /// 进度状态读取实例
    /// </summary>
    public class WebDownUpProgress
    {
        private long _size = 0;
        /// <summary>
        /// 文件大小
        /// </summary>
        public long Size
        {
            get
            {
                return _size;
            }
            set
            {
                //赋值文件大小的时候重置开始时间
                DidTime = DateTime.Now;
                _size = value;
            }
        }
        /// <summary>
        /// This Stopwatch is used only to work out Speed and runs apart from DidTime.
        /// </summary>
        private Stopwatch timeWatch = new Stopwatch();
        /// <summary>
        /// 执行行时间
        /// </summary>
        public int TotalSeconds
        { get { return (int)((DateTime.Now - DidTime).TotalSeconds); } }
        /// <summary>
        /// 执行行时间 毫秒
        /// </summary>
        public int TotalMilliseconds
        {
            get { return (int)((DateTime.Now - DidTime).TotalMilliseconds); }
        }
        private string _Err;
        /// <summary>
        /// 获取是否中断错误或者取消、或者失败时候的错误原因
        /// </summary>
        public string Err
        {
            get
            {
                return _Err;
            }
            set
            {
                _Err = value;
              
            }
        }
        private bool _isLost;
        /// <summary>
        /// 获取是否中断错误或者取消
        /// </summary>
        public bool IsLost
        {
            get
            {
                return _isLost;
            }
            set
            {
                _isLost = value;
            }
        }
        private bool _isSuccess;
        /// <summary>
        /// 获取是否执行完成
        /// </summary>
        public bool IsSuccess
        {
            get
            {
                return _isSuccess;
            }
            set
            {
                _isSuccess = value;
                
            }
        }
        private long _didSize = 0;
        /// <summary>
        /// 已经完成的文件大小
        /// </summary>
        public long DidSize
        {
            get { return _didSize; }
            set
            {
                _didSize = value;
            }
        }

        /// <summary>
        /// 添加已完成大小
        /// </summary>
        /// <param name="value"></param>
        public void AddDidSize(long value)
        {
            _didSize = _didSize + value;
            // If Start was not called, the first chunk only starts the Stopwatch. Its bytes are
            // still counted, but no speed is worked out until the next call.
            if (!timeWatch.IsRunning)
            {
                timeWatch.Start();
                return;
            }
            long time = timeWatch.ElapsedMilliseconds;
            // Elapsed time is clamped to at least 1 ms so the speed division cannot divide by zero
            // when chunks arrive within the same millisecond.
            if (time < 1) time = 1;
            // Speed is the average over the whole run in bytes per second, not the speed of the
            // last chunk; for example, 3,000,000 bytes after 1,500 ms gives 2,000,000.
            _speed = (int)(_didSize * 1000 / time);
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime DidTime;
        /// <summary>
        /// 执行百分比
        /// </summary>
        public float Percent
        {
            get
            {
                if (_didSize == 0) return 0;
                // The arithmetic is done on longs, so the result is truncated before it becomes a
                // float; for example, 1,000 of 3,000 bytes gives 33, not 33.33.
                return (_didSize * 100) / this.Size;
            }
        }
        private int _speed;
        public int Speed
        {
            get { return _speed; }
        }

        public string SpeedString
        {
            get {
                string s;
                // The thresholds are strict and the division truncates, so 2,000,000 B/s shows as
                // "1M/s" and exactly 1,048,576 B/s shows as "1024KB/s".
                if (_speed > 1024 * 1024)
                {
                    int b = _speed / 1024 / 1024;
                    s = b.ToString() + "M/s";
                }
                else
                {
                    if (_speed > 1024)
                    {
                        int b = _speed / 1024;
                        s = b.ToString() + "KB/s";
                    }
                    else
                    {
                        s = _speed.ToString() + " B/s";
                    }
                }
                
                return s; }
        }
        /// <summary>
        /// 开始
        /// </summary>
        public void Start()
        {
            // Calling Start before the first chunk lets the first AddDidSize already report a
            // speed; a Stopwatch resumed after Stop keeps its earlier elapsed time.
            timeWatch.Start();
        }
        private bool _isStop = false;
        /// <summary>
        /// 强制停止时候返回是否判定为停止
        /// </summary>
        public bool ForceStop
        {
            get
            {
                return _isStop;
            }
        }
        /// <summary>
        /// 停止计时
        /// </summary>
        public void Stop()
        {
            timeWatch.Stop();
            // This flag is never cleared, so ForceStop stays true even if Start is called again.
            _isStop = true;
        }
    }
}
