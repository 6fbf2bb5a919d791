/*
 * Registry of services keyed by Type that can replace an existing entry when asked.
 */
using System;

namespace NorneRel
{
	public interface IServiceRegistry
	{
		void Dispose();

		bool RegisterService(Type type, object service, bool overwriteExisting = false);

		T GetService<T>();

		void RemoveService<T>();
	}
}
