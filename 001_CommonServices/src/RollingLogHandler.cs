/*
 * Keeps a size-bounded circular text log in a seekable, writable stream whose first 4 bytes hold
 * the current write offset as an Int32 from BitConverter. WriteLine appends UTF-8 lines at that
 * offset and wraps back to byte 4 once the offset passes MaxSize, so newer lines overwrite the
 * oldest ones. GetLog returns the log in write order together with the offset it saw, and passing
 * that offset to Truncate drops what was returned while keeping lines written afterwards. One lock
 * serializes the public operations because they share the stream position.
 */
using System;
using System.IO;
using System.Text;

namespace CommonServices
{
    public class RollingLogHandler
    {
        private Stream _stream;
        private int _maxsize;
        private readonly object _lock = new object();
        /// <summary>
        /// Validates the stream, then restores the saved write offset from the header of a
        /// non-empty stream, or writes a header of 4 into an empty one so writing starts right
        /// after it.
        /// </summary>
        public RollingLogHandler(Stream stream, int maxSize = 32000)
        {
            if (stream == null)
            {
                throw new ArgumentException("Stream must not be null");
            }

            if (!stream.CanSeek)
            {
                throw new ArgumentException("Stream must support seek");
            }

            if (!stream.CanWrite)
            {
                throw new ArgumentException("Stream must support write");
            }

            Stream = stream;
            MaxSize = maxSize;

            
            if (Stream.Length > 0)
            {
                var posBytes = new byte[4];
                Stream.Position = 0;
                var length = Stream.Read(posBytes, 0, 4);
                // The header holds where the next line goes, which after a wrap can be before the
                // end of the stream.
                var pos = BitConverter.ToInt32(posBytes, 0);
                Stream.Position = pos;
            }
            else
            {
                UpdatePosition();
            }
        }

        public Stream Stream
        {
            get { return _stream; }
            private set { _stream = value; }
        }

        public int MaxSize
        {
            get { return _maxsize; }
            private set { _maxsize = value; }
        }

        public void WriteLine(string message)
        {
            lock (_lock)
            {
                try
                {
                    // The size check runs before writing, so the log can exceed MaxSize by up to
                    // one message; with MaxSize 32000 and offset 32010, the next line is written
                    // at byte 4.
                    if (Stream.Position > MaxSize)
                    {
                        // Drops bytes past the offset left over from an earlier, longer pass, so
                        // after wrapping the stream ends at the last line written.
                        if (Stream.Position < Stream.Length)
                        {
                            Stream.SetLength(Stream.Position);
                        }

                        Stream.Position = 4;
                    }

                    var msg = string.Format("{0}{1}", message, Environment.NewLine);

                    var msgBytes = Encoding.UTF8.GetBytes(msg);
                    Stream.Write(msgBytes, 0, msgBytes.Length);
                    // Stores the new offset in the header after each line, so a reopened stream
                    // resumes here.
                    UpdatePosition();
                }
                catch
                {
                }
            }            
        }

        /// <summary>
        /// 获取日志记录
        /// </summary>
        /// <returns></returns>
        public LogInfo GetLog()
        {
            lock (_lock)
            {
                var end = Stream.Position;

                var sb = new StringBuilder((int)Stream.Length);

                //存在无效日志记录，需过滤
                if (Stream.Position > 4)
                {
                    if (Stream.Position < Stream.Length)
                    {
                        var buff = new byte[Stream.Length - Stream.Position];
                        Stream.Read(buff, 0, buff.Length);
                        sb.Append(Encoding.UTF8.GetString(buff, 0, buff.Length));
                    }
                }

                Stream.Position = 4;

                // An offset of 4 means nothing was written since the last wrap or clear, so the
                // body is read up to the stream end; for a fresh stream of length 4 this reads
                // nothing and null is returned.
                var stop = end == 4 ? (int)Stream.Length : (int)end;

                var buffer = new byte[stop - 4];
                var read = Stream.Read(buffer, 0, buffer.Length);
                sb.Append(Encoding.UTF8.GetString(buffer, 0, buffer.Length));

                // Restores the write offset so that reading does not move where WriteLine
                // continues.
                Stream.Position = end;

                var log = sb.ToString();
                if (string.IsNullOrWhiteSpace(log))
                    return null;

                return new LogInfo
                {
                    Position = (int)end,
                    LogText = log
                };
            }
        }

        /// <summary>
        /// 清空已写入的历史日志
        /// </summary>
        /// <param name="oldPosition"></param>
        public void Truncate(int oldPosition)
        {
            lock (_lock)
            {
                // An unchanged offset means nothing was written since GetLog, so the whole log is
                // discarded and the header reset to 4.
                if (Stream.Position == oldPosition)
                {
                    Stream.SetLength(0);
                    UpdatePosition();
                }
                else
                {
                    // A smaller offset means writing wrapped after GetLog: the lines after
                    // oldPosition from before the wrap and the lines now starting at byte 4 are
                    // both kept, rewritten from byte 4 in that order.
                    if (Stream.Position < oldPosition)
                    {
                        var posArray = new byte[Stream.Position - 4];
                        Stream.Position = 4;
                        Stream.Read(posArray, 0, posArray.Length);

                        Stream.Position = oldPosition;
                        var buff = new byte[Stream.Length - oldPosition];
                        var rt = Stream.Read(buff, 0, buff.Length);
                        Stream.SetLength(0);
                        UpdatePosition();
                        Stream.Write(buff, 0, buff.Length);
                        Stream.Write(posArray, 0, posArray.Length);
                        UpdatePosition();
                    }
                    else
                    {
                        // Otherwise only the bytes between oldPosition and the current offset are
                        // new, and they are moved to just after the header.
                        var buff = new byte[Stream.Position - oldPosition];
                        Stream.Position = oldPosition;
                        var rt = Stream.Read(buff, 0, buff.Length);
                        Stream.SetLength(0);
                        UpdatePosition();
                        Stream.Write(buff, 0, buff.Length);
                        UpdatePosition();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current offset into the header and seeks back to it; an offset of 0, as after
        /// SetLength(0), becomes 4 so the first line never overwrites the header.
        /// </summary>
        private void UpdatePosition()
        {
            var end = (int)Stream.Position;
            if (end == 0)
                end = 4;

            Stream.Position = 0;
            var posBytes = BitConverter.GetBytes(end);
            Stream.Write(posBytes, 0, posBytes.Length);
            Stream.Position = end;
        }

        /// <summary>
        /// Pairs the text returned by GetLog with the write offset seen at that moment, which
        /// Truncate takes as oldPosition.
        /// </summary>
        public class LogInfo
        {
            private int _position;
            private string _logText;
            public int Position 
            {
                get { return _position; }
                set { _position = value; }
            }
            public string LogText 
            {
                get { return _logText; }
                set { _logText = value; }
            }
        }
    }
}
