using System.Resources;
using System.Threading;

public class MergedResourceManager : System.Resources.ResourceManager
{
	public MergedResourceManager(System.Type resourceSource) : base(resourceSource)
	{}
	public MergedResourceManager(string baseName, System.Reflection.Assembly assembly)
		: base(MergeBaseName(baseName), assembly)
	{}

	public MergedResourceManager(string baseName, System.Reflection.Assembly assembly, System.Type usingResourceSet)
		: base(MergeBaseName(baseName), assembly, usingResourceSet)
	{}

	/// <summary>
	/// Culture is read once at construction from the current thread, so a manager built before
	/// CurrentUICulture changes keeps the old base name.
	/// </summary>
	private static string MergeBaseName(string name)
	{
		string culture = Thread.CurrentThread.CurrentUICulture.ToString();
		// Only the exact "en-US" name and the invariant culture's empty name use the default files;
		// "en-GB" would look for "name.en-GB".
		if (culture.Equals("en-US") || culture.Length == 0)
		{
			// Default string resources with an invariant file name
			return name;
		}
		else
		{
			// Culture-specific resources with a .XX-XX file name
			return name + "." + culture;
		}
	}
}
