/// <summary>
/// A mission finished.
/// </summary>
public class FlurryEventMission : FlurryEvent
{
    public FlurryEventMission(string name, string taskId) : base(name)
    {
        AddParameter("Mission", taskId, true);
    }
}
