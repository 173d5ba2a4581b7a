/*
 * Keeps a clock based on network time for the daily challenge. Start asks an NTP server unless a
 * sync has already succeeded, and stores the answer with the Time.time at which it arrived.
 * GetTrueTime adds the seconds elapsed since then. The day checks cut that time into whole days
 * and compare it with FirstDaily and LastDaily in Database.Data. GrantReward records completion,
 * pays the coin reward for the current day, and saves.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

public class TrueTime : MonoBehaviour
{
    private static DateTime _inetTime;

    /// <summary>
    /// These are the coin rewards by challenge day; the fifth day and every later day get the last
    /// entry.
    /// </summary>
    public static readonly int[] Rewards = { 100, 250, 500, 1000, 1500 };

    public static TimeSpan OneDay = new TimeSpan(1, 0, 0, 0);
    
    /// <summary>
    /// A value of -1 means no successful sync. Otherwise it holds the Time.time at which the
    /// network time was received.
    /// </summary>
    private static float _startTime = -1f;

    public static bool SyncInProgress = true;

#pragma warning disable
    private void Start()
    {
        if (IsSync())
            return;

        if (!GetNetworkTime(out _inetTime))
            Debug.LogError("Can't sync time");
    }
#pragma warning restore
    
    public static int GetDayNum()
    {
        // Counts whole days from the midnight of FirstDaily. For example, a first daily at 15:00
        // on one day and now 10:00 two days later is 2 days 10 hours after that midnight, so the
        // result is 3.
        return 1 + (int)((GetTrueTime() - GetDay(Database.Data.FirstDaily)).Ticks / OneDay.Ticks);
    }

    public static bool IsDailyAvailable()
    {
        // Both times become whole-day indices, so a new daily opens when the calendar day changes:
        // finishing at 23:59 lets the next one start at 00:00.
        var now = GetTrueTime().Ticks / OneDay.Ticks;
        var last = Database.Data.LastDaily.Ticks / OneDay.Ticks;

        return now > last;
    }
    
    public static bool IsFailed()
    {
        var now = GetTrueTime().Ticks / OneDay.Ticks;
        var last = Database.Data.LastDaily.Ticks / OneDay.Ticks;

        // The challenge fails once a full day is skipped: finished on day 100, it is still
        // available on day 101 and failed from day 102.
        return now > last + 1;
    }

    public static TimeSpan GetDailyCountdown()
    {
        // This is the time left until the next midnight of the network clock, more than zero and
        // at most one day.
        return GetNextDay() - GetTrueTime();
    }

    public static string Format(TimeSpan ts)
    {
        // Only hours and minutes are shown, two digits each, inside TextMeshPro's mspace tag so
        // the digits keep a fixed width; 5 h 7 min prints as 05:07.
        return $"<mspace=30>{ts.Hours:D2}:{ts.Minutes:D2}</mspace>";
    }

    public static DateTime GetDay(DateTime dt)
    {
        // DateTime ticks count from a midnight, so the remainder modulo one day is the time of
        // day, and subtracting it gives that day's midnight.
        var ticksDiff = dt.Ticks % OneDay.Ticks;

        return dt - TimeSpan.FromTicks(ticksDiff);
    }
    
    public static DateTime GetNextDay()
    {
        var dt = GetTrueTime();
        
        var ticksDiff = dt.Ticks % OneDay.Ticks;

        return dt + OneDay - TimeSpan.FromTicks(ticksDiff);
    }

    public static bool IsSync()
    {
        return _startTime != -1f;
    }

    public static DateTime GetTrueTime()
    {
        // The network time is advanced by the Time.time seconds since the sync; Time.time is game
        // time and follows the time scale.
        return _inetTime.AddSeconds(Time.time - _startTime);
    }
    
    static bool GetNetworkTime(out DateTime networkDateTime)
    {
        SyncInProgress = true;

        // The server name can be overridden through the MAZE_TIME_SERVER environment variable.
        string ntpServer = Environment.GetEnvironmentVariable("MAZE_TIME_SERVER") ?? "pool.ntp.org";

        // This 48-byte buffer is the NTP request, and the reply overwrites it.
        var ntpData = new byte[48];
        ntpData[0] = 0x1B;

        try
        {
            var addresses = Dns.GetHostEntry(ntpServer).AddressList;
            // The first resolved address is used, on NTP port 123. With the 3-second receive
            // timeout, a silent server ends in the catch below.
            var ipEndPoint = new IPEndPoint(addresses[0], 123);
            using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { ReceiveTimeout = 3000 };

            socket.Connect(ipEndPoint);
            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();

            // Bytes 40 to 47 of the reply hold the transmit timestamp as big-endian seconds and
            // fraction, counted from 1900.
            ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | ntpData[43];
            ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | ntpData[47];

            // The fraction counts units of 1/2^32 second, so a fraction of 0x80000000 adds 500 ms.
            var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
            var networkDateUtc = (new DateTime(1900, 1, 1)).AddMilliseconds((long)milliseconds);

            // Only a successful reply records the start time, so IsSync stays false after any
            // failure and a later Start can retry.
            _startTime = Time.time;
            SyncInProgress = false;
            
            networkDateTime = networkDateUtc;

            return true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            
            _startTime = -1f;
            SyncInProgress = false;
            
            networkDateTime = default(DateTime);
            
            return false;
        }
    }

    public static void GrantReward()
    {
        // Today's challenge is marked done before the reward is worked out.
        Database.Data.LastDaily = GetTrueTime();                       // Challenge complete
       
        var dayNo = GetDayNum() - 1;
        // dayNo is zero-based: the third day pays Rewards[2], which is 500, and the fifth day
        // onward pays 1500.
        var reward = Rewards[dayNo < 5 ? dayNo : 4];                   // Coin reward

        Debug.LogError($"DAY {dayNo+1} challenge done. Reward: {reward}");

        Database.Data.AddCoins(reward);

        // The saved daily progress fields are reset to -1 and an empty string once the reward is
        // paid.
        Database.Data.LastDailyChest = -1;
        Database.Data.LastDailyScene = string.Empty;

        Database.Save(true);
    }
}
