/*
 * Stores recorded multiplayer ghost runs as text files in the persistent data folder, one file per
 * random seed, and keeps loaded runs in the shared static list ghostDatas. On first use Load
 * copies bundled resource files into that folder, then parses alternating lines: a bike line of
 * seven underscore-separated fields and a path line of semicolon-separated points. SaveAppend
 * writes one run back in that two-line format, Save rewrites a file from the list, and
 * CheckForMaxGhostDatas trims the list before saving. Load must run before Save or
 * CheckForMaxGhostDatas, since both read the list it fills.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UniversalMotorbikeRacing;

public class GhostData
{
    /// <summary>
    /// Bike model, stored in the file as the enum's integer value.
    /// </summary>
    public eBike bike;

    public int upg_speed;

    public int upg_handling;

    public int upg_brake;

    public float effectiveSpeed;

    /// <summary>
    /// Seed of the track the run belongs to; it also picks the file the run is saved to.
    /// </summary>
    public int randomSeed;

    /// <summary>
    /// Race time; CheckForMaxGhostDatas sorts and trims runs by this value.
    /// </summary>
    public float finishTime;

    /// <summary>
    /// Recorded path samples, one per point of the matching path line; set only by Load when that
    /// line exists.
    /// </summary>
    public List<BikePosition> bps;

    /// <summary>
    /// Prefix of each per-seed file; the seed and ".txt" are appended, so seed 7 gives
    /// GhostDatas_7.txt in the persistent data folder.
    /// </summary>
    private static string file = Application.persistentDataPath + "/GhostDatas_";

    /// <summary>
    /// Shared list of loaded runs; null until the first successful Load, and left as it was when
    /// Load finds no file.
    /// </summary>
    public static List<GhostData> ghostDatas;

    /// <summary>
    /// Copies each bundled seed resource into the persistent folder, skipping the final split
    /// element, which is empty when the resource ends with a newline. The index only advances after
    /// a copy, so the first file that already exists stops copying for every seed after it.
    /// </summary>
    private static void PrepareGhostData()
    {
        int[] seeds;
        seeds = GameLogic.MULTIPLAYER_RANDOM_SEEDS;
        int seedIdx;
        seedIdx = 0;
        while (seedIdx < seeds.Length)
        {
            int seed;
            seed = seeds[seedIdx];
            TextAsset textAsset = Resources.Load<TextAsset>(string.Concat("GhostDatas_", seed.ToString()));
            string text = textAsset.text;
            char[] lineSeparators = new char[] { '\n' };
            string[] lines = text.Split(lineSeparators);
            string path = string.Concat(file, seed.ToString(), ".txt");
            StreamWriter streamWriter;
            streamWriter = null;
            if (!File.Exists(path))
            {
                streamWriter = File.CreateText(path);
                int i;
                for (i = 0; i < lines.Length - 1; i++)
                {
                    streamWriter.WriteLine(lines[i]);
                }
                streamWriter.Close();
                seedIdx++;
            }
            else
            {
                Debug.Log("GhostData at PersistentDataPath already exists!");
                break;
            }
        }
    }

    public static void Load(int seed)
    {
        // The preference flag makes the resource copy run only once while the flag is kept; files
        // deleted later are not restored.
        if (PlayerPrefs.GetInt("IS_FIRST_LOAD_GHOST_DATA", 0) == 0)
        {
            PlayerPrefs.SetInt("IS_FIRST_LOAD_GHOST_DATA", 1);
            GhostData.PrepareGhostData();
        }
        List<string> bikeLines;
        bikeLines = new List<string>();
        List<string> pathLines;
        pathLines = new List<string>();
        string path;
        path = string.Concat(GhostData.file, seed.ToString(), ".txt");
        if (File.Exists(path))
        {
            StreamReader streamReader;
            streamReader = File.OpenText(path);
            string line;
            line = " ";
            int lineIdx;
            lineIdx = 0;
            while (line != null)
            {
                line = streamReader.ReadLine();
                if (line == null || line == string.Empty)
                {
                    break;
                }
                if (lineIdx % 2 != 0)
                {
                    pathLines.Add(line);
                }
                else
                {
                    bikeLines.Add(line);
                }
                lineIdx++;
            }
            streamReader.Close();
        }
        else
        {
            // Returning here leaves the previous contents of ghostDatas in place.
            Debug.LogError(string.Concat("Could not Open the file: ", path, " for reading."));
            return;
        }
        GhostData.ghostDatas = new List<GhostData>();
        int bikeIdx;
        bikeIdx = 0;
        while (bikeIdx < bikeLines.Count)
        {
            GhostData gd = new GhostData();
            char[] fieldSeparators = new char[] { '_' };
            // Example: "2_3_1_0_48.5_7_61.25" gives bike 2, upgrades 3, 1 and 0, effective speed
            // 48.5, seed 7 and finish time 61.25; fewer than seven fields throws.
            string[] fields = bikeLines[bikeIdx].Split(fieldSeparators);
            gd.bike = (eBike)int.Parse(fields[0]);
            gd.upg_speed = int.Parse(fields[1]);
            gd.upg_handling = int.Parse(fields[2]);
            gd.upg_brake = int.Parse(fields[3]);
            gd.effectiveSpeed = float.Parse(fields[4], CultureInfo.InvariantCulture);
            gd.randomSeed = int.Parse(fields[5]);
            gd.finishTime = float.Parse(fields[6], CultureInfo.InvariantCulture);
            GhostData.ghostDatas.Add(gd);
            bikeIdx++;
        }
        int pathIdx;
        pathIdx = 0;
        while (pathIdx < pathLines.Count)
        {
            string pathLine = pathLines[pathIdx];
            // Path line i belongs to bike line i, since both come from the same pair of lines.
            GhostData.ghostDatas[pathIdx].bps = new List<BikePosition>();
            char[] pointSeparators = new char[] { ';' };
            string[] points = pathLine.Split(pointSeparators);
            char[] valueSeparators = new char[] { '#' };
            for (int i = 0; i < points.Length; i++)
            {
                // A point such as "12.5#3.0#.0#90.0#.0" gives position (12.5, 3.0) and rotation
                // (0, 90, 0); with any count other than five values the rotation stays zero.
                string[] values = points[i].Split(valueSeparators);
                Vector2 pos = new Vector2();
                pos.x = float.Parse(values[0], CultureInfo.InvariantCulture);
                pos.y = float.Parse(values[1], CultureInfo.InvariantCulture);
                Vector3 rot = new Vector3();
                if (values.Length == 5)
                {
                    rot.x = float.Parse(values[2], CultureInfo.InvariantCulture);
                    rot.y = float.Parse(values[3], CultureInfo.InvariantCulture);
                    rot.z = float.Parse(values[4], CultureInfo.InvariantCulture);
                }
                BikePosition bikePosition = new BikePosition(pos, rot);
                GhostData.ghostDatas[pathIdx].bps.Add(bikePosition);
            }
            pathIdx++;
        }
    }

    /// <summary>
    /// Appends one run as a bike line followed by a path line, creating the per-seed file if
    /// needed, so Load reads it back as one pair.
    /// </summary>
    public static void SaveAppend(GhostData gd)
    {
        string pathData;
        pathData = string.Empty;
        for (int i = 0; i < gd.bps.Count; i++)
        {
            BikePosition bp = gd.bps[i];
            // "#.0" keeps one decimal and drops a leading zero: 12.34 becomes "12.3" and 0.5
            // becomes ".5"; Load parses both forms.
            string point = string.Concat(bp.pos.x.ToString("#.0", CultureInfo.InvariantCulture), "#", bp.pos.y.ToString("#.0", CultureInfo.InvariantCulture), "#", bp.ang.x.ToString("#.0", CultureInfo.InvariantCulture), "#", bp.ang.y.ToString("#.0", CultureInfo.InvariantCulture), "#", bp.ang.z.ToString("#.0", CultureInfo.InvariantCulture));
            pathData = string.Concat(pathData, point);
            // Semicolons go only between points, so the last point has none.
            if (i < gd.bps.Count - 1)
            {
                pathData = string.Concat(pathData, ";");
            }
        }
        // Field order must match the parse order in Load.
        string bikeData = string.Concat(((int)gd.bike).ToString(), "_", gd.upg_speed.ToString(), "_", gd.upg_handling.ToString(), "_", gd.upg_brake.ToString(), "_", gd.effectiveSpeed.ToString(CultureInfo.InvariantCulture), "_", gd.randomSeed.ToString(), "_", gd.finishTime.ToString(CultureInfo.InvariantCulture));
        // The file is chosen by this run's own seed, not by the seed last loaded.
        string path = string.Concat(GhostData.file, gd.randomSeed, ".txt");
        StreamWriter streamWriter;
        streamWriter = null;
        if (!File.Exists(path))
        {
            streamWriter = File.CreateText(path);
        }
        else
        {
            streamWriter = File.AppendText(path);
        }
        streamWriter.WriteLine(bikeData);
        streamWriter.WriteLine(pathData);
        Debug.LogError(string.Concat("RECORDED BIKE DATA: ", bikeData));
        Debug.LogError(string.Concat("RECORDED PATH DATA: ", pathData));
        streamWriter.Close();
    }

    /// <summary>
    /// Rewrites the file of the first run's seed from scratch: it is deleted, then each run in the
    /// list is appended to the file of its own seed. A null or empty list leaves all files
    /// untouched.
    /// </summary>
    public static void Save()
    {
        if (GhostData.ghostDatas == null || GhostData.ghostDatas.Count < 1)
        {
            return;
        }
        string path;
        path = string.Concat(GhostData.file, GhostData.ghostDatas[0].randomSeed, ".txt");
        File.Delete(path);
        foreach (GhostData gd in GhostData.ghostDatas)
        {
            GhostData.SaveAppend(gd);
        }
    }

    /// <summary>
    /// Loads and at once saves each seed's file, rewriting it in the format SaveAppend produces,
    /// including its one-decimal rounding of path values.
    /// </summary>
    public static void Resave()
    {
        int[] seeds;
        seeds = GameLogic.MULTIPLAYER_RANDOM_SEEDS;
        for (int i = 0; i < seeds.Length; i++)
        {
            int seed = seeds[i];
            GhostData.Load(seed);
            GhostData.Save();
        }
    }

    /// <summary>
    /// Keeps only a window of runs around the stored average time for the first run's seed, then
    /// saves. Nothing changes while that seed has no more runs than the per-seed maximum.
    /// </summary>
    public static void CheckForMaxGhostDatas()
    {
        if (GhostData.ghostDatas == null || GhostData.ghostDatas.Count < 1)
        {
            return;
        }
        int seed = GhostData.ghostDatas[0].randomSeed;
        List<GhostData> ghostsForSeed;
        ghostsForSeed = new List<GhostData>();
        for (int i = 0; i < GhostData.ghostDatas.Count; i++)
        {
            if (GhostData.ghostDatas[i].randomSeed == seed)
            {
                ghostsForSeed.Add(GhostData.ghostDatas[i]);
            }
        }
        if (ghostsForSeed.Count <= GameLogic.MULTIPLAYER_MAX_GHOSTS_PER_SEED)
        {
            return;
        }
        // The seed's runs leave the list here; only the trimmed set is added back below.
        GhostData.ghostDatas.RemoveAll((GhostData gd) => ghostsForSeed.Contains(gd));
        // Orders runs from slowest to fastest finish time.
        ghostsForSeed.Sort((GhostData gd1, GhostData gd2) => {
            if (gd1.finishTime <= gd2.finishTime)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        });
        float average;
        // j becomes the index of the first run faster than this average, or the count if none is.
        // A missing key reads as 0, so no time beats it and the window ends at the fastest runs.
        average = PlayerPrefs.GetFloat(string.Concat("MULTIPLAYER_AVERAGE_", seed));
        int j;
        j = 0;
        while (j < ghostsForSeed.Count)
        {
            if (average > ghostsForSeed[j].finishTime)
            {
                break;
            }
            j++;
        }
        // The window spans up to 25 runs each side of j: with 80 runs and j = 40, first is 15 and
        // last is 65, so runs 15 to 64 (50 runs) remain.
        int range;
        range = 25;
        int first;
        first = Mathf.Max(0, j - range);
        int last;
        last = Mathf.Min(ghostsForSeed.Count, j + range);
        // Removing index 0 first times drops the runs before the window.
        for (int k = 0; k < first; k++)
        {
            ghostsForSeed.RemoveAt(0);
        }
        int count = ghostsForSeed.Count;
        // After that shift the window starts at index 0, so everything from last - first onward is
        // removed.
        for (int l = last - first; l < count; l++)
        {
            ghostsForSeed.RemoveAt(last - first);
        }
        GhostData.ghostDatas.AddRange(ghostsForSeed);
        GhostData.Save();
    }
}
