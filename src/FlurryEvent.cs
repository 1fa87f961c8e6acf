using System.Collections.Generic;

/// <summary>
/// One analytics event: its name and its key/value parameters. A first-time event is sent only
/// once in the life of the save.
/// </summary>
public class FlurryEvent
{
    protected string _name;
    protected bool _onceOnly;
    protected Dictionary<string, string> _parameters = new Dictionary<string, string>();

    public FlurryEvent(string name) : this(name, false)
    {
    }

    protected FlurryEvent(string name, bool onceOnly)
    {
        _name = name;
        _onceOnly = onceOnly;
    }

    public string Name
    {
        get { return _name; }
    }

    public bool OnceOnly
    {
        get { return _onceOnly; }
    }

    /// <summary>
    /// A key that is already there keeps its value unless replace is set.
    /// </summary>
    public void AddParameter(string key, string value, bool replace)
    {
        if (replace || !_parameters.ContainsKey(key))
        {
            _parameters[key] = value;
        }
    }

    protected void AddParameter(ParameterType parameter)
    {
        AddParameter(parameter.GetKeyString(), parameter.GetValueString(), true);
    }

    /// <summary>
    /// Keys and values in turn, as the analytics plug-in takes them.
    /// </summary>
    public string[] GetParameters()
    {
        List<string> list = new List<string>();
        foreach (KeyValuePair<string, string> p in _parameters)
        {
            list.Add(p.Key);
            list.Add(p.Value);
        }
        return list.ToArray();
    }
}
