/*
 * Contract for loading managed objects from a configuration file path into a repository, reporting
 * success.
 */
namespace Renlerix
{
	public interface IManagedObjectFactory
    {
        bool Load(string theConfigFilePath, ManagedObjectRepository theList);
	}
}
