/*
 * Keeps a rolling log of the most recent timestamped text lines. Each line is stored as a LineData
 * in a first-in, first-out queue capped at a maximum count, 100 by default. Adding a line past the
 * cap drops the oldest one, and enumeration returns lines from oldest to newest.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.OutOfBand
{
  /// <summary>
  /// ๅญๅๅใจใฎๆ็ฅๅ็ผ็ใฎๆ็ฎ
  /// </summary>
  public class LineData
  {
    /// <summary>
    /// ่กๆๅญๅ
    /// </summary>
    public string Line { get; set; }        // 1 Line
    /// <summary>
    /// ๆ็ฅๅ็ผ็ใฎๆ็ฎ
    /// </summary>
    public DateTime Date { get; set; }  
    /// <summary>
    /// ๆๅญๅใจๆ็ฅๅ็ผใฎๆ็ฎใๆๅฎใใง็ๆใใพใ
    /// </summary>
    /// <param name="line">่กๆๅญๅ</param>
    /// <param name="date">ๆ็ฅๅ็ผ็ใฎๆ็ฎ</param>
    public LineData(string line, DateTime date)
    {
      this.Line = line;
      this.Date = date;
    }
  }

  /// <summary>
  /// ๅฐ้ๆฐๅถ้่กใญใฐใๅฎ็พใใใฏใฉใน
  /// </summary>
  public class LimitedLineLog
  {
    private int MaxLine;                // ๆๅคง่กๆฐ
    /// <summary>
    /// ๅฉ็จ็คบใ๏ผๅบๆฌ็ใซForeach็ญใไฝฟใใๆๅฎใฏใใพใใฃใๅ ดๅใซๅ ฌ้ใใพใใ
    /// </summary>
    private Queue<LineData> DataQueue;  // ๆไฝๅฏพ่ฑก

    public LimitedLineLog() : this(100)
    {
    }

    public LimitedLineLog(int MaxLine)
    {
      this.MaxLine = MaxLine;
      this.DataQueue = new Queue<LineData>();

    }

    public void add(string line, System.DateTime date)
    {
      this.DataQueue.Enqueue(new LineData(line,date));
      // The check runs after the enqueue, so the queue never holds more than MaxLine entries: with
      // MaxLine 100, the 101st add removes the first line. With MaxLine 0 or less, each add leaves
      // the queue empty.
      if (this.DataQueue.Count > this.MaxLine)
      {
        this.DataQueue.Dequeue();
      }
    }

    /// <summary>
    /// The sequence is lazy and walks the queue itself. Calling add while a caller is still
    /// iterating makes the queue's enumerator throw InvalidOperationException on the next step.
    /// </summary>
    public IEnumerable<LineData> GetEnumerator(){
      foreach (var data in this.DataQueue)
      {
        yield return data;
      }
    }
  }
}
