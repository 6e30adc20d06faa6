/// <summary>
/// Holds one track's stored data. Times are "mm,ss,t" text, and playertime is "none" until the
/// player sets a time.
/// </summary>
public class TrackClass {

    public string trackid;
    public string besttime;
    public string playertime;
    public int rank;
    public int trackstars;

    /// <summary>
    /// "01,05,3" gives {1, 5, 3}. Text that is not three comma-separated numbers gives null.
    /// </summary>
    public int[] getTimeIntSplited(string text)
    {
        string[] parts = text.Split(',');
        if (parts.Length != 3)
        {
            return null;
        }

        int[] time = new int[3];
        for (int i = 0; i < parts.Length; i++)
        {
            if (!int.TryParse(parts[i], out time[i]))
            {
                return null;
            }
        }
        return time;
    }
}
