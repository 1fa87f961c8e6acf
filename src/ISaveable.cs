/// <summary>
/// Declares Save and Load, each given a SaveObject and the SaveDocument it belongs to.
/// </summary>
public interface ISaveable
{
	void Save (SaveObject saveObject, SaveDocument document);
	void Load (SaveObject saveObject, SaveDocument document);
}
