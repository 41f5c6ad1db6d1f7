/*
 * Static values, kept across scene loads: kill score, time and record-file path.
 */
using UnityEngine;

static public class DontDestroy
{
    static public int KillScore;
    static public int Time;
    static public string Path = "C:/Rank.txt";
}
