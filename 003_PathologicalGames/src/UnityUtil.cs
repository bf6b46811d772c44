/*
 * Ends the running program by disposing the thread objects of the current process, then killing
 * that process, so nothing after Quit can rely on running.
 */
#region using

using System.Diagnostics;

#endregion using

/// <summary>
/// Unity工具类
/// </summary>
public static class UnityUtil{
    /// <summary>
    /// 退出程序
    /// </summary>
    public static void Quit() {
        System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess(); 

        System.Diagnostics.ProcessThreadCollection allProcessthreads = currentProcess.Threads; 
        foreach(System.Diagnostics.ProcessThread thread in allProcessthreads) 
        {
            thread.Dispose(); 
        }

        currentProcess.Kill(); 
    }
} //End of class
