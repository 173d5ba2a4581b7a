/*
 * Reports local wall-clock time in seconds, and the seconds elapsed since the class's static
 * fields were initialized.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class SystemTime
{
    private static double _timeAtLaunch = time;
    public static double time
    {
        get {
        	long ticks = DateTime.Now.Ticks;      
        	// Ticks are 100-nanosecond units, so multiplying by 1E-7 gives seconds.
        	return ticks * 1E-7;        
  
        }
    }

    // timeSinceLaunch returns the amount of real time in seconds elapsed since the game was started.
    public  static double timeSinceLaunch{
        get{
        	return(time - _timeAtLaunch);
        }
    }


}
