using UnityEngine;
using System.Runtime.CompilerServices;


/// <summary>
/// Writes a message to the Unity console, headed by the caller's file path, with the member and
/// line filled in by caller-info attributes.
/// </summary>
public class MyLog
{
    public static void Print(string message="", [CallerFilePath] string filePath="", [CallerMemberName] string methodName="", [CallerLineNumber] int line=0)
    {
        Debug.Log(string.Format("{0}\nMethod:{1}|Line:{2}|Message:{3}", filePath,methodName,line,message));
    }
}
