/*
 * Service contracts: a JSON file reader by file type, a lifecycle of initialize, clear, shutdown
 * and log, and a managed variant that is assigned to and released from a manager.
 */
using System.Collections.Generic;
using Starborne.Commons.Entities;

namespace Starborne.Commons.Managers.Handlers
{
	public interface IJsonFileHandler
	{
		string                        GetContentOf(JsonFileType type);
		IEnumerable<JsonFileInfo>     GetFiles();
	}

	public interface IService
	{
		void Initialize();
		void Clear();
		void Shutdown();
		void Log(params string[] messages);
	}

	public interface IManagedService : IService
	{
		void AssignToManager();
		void ReleaseFromManager();
	}
}
