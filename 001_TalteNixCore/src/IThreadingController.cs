namespace TalteNix.Core
{
	///<summary>
	///   Interface for a simple threading controller to manage the max threads of
	///   the underlying instance.
	///</summary>
	public interface IThreadingController
	{
		/// <summary>
		/// Removes the thread limit that SetMaxThreads sets.
		/// </summary>
		void MakeUnbounded();
		void SetMaxThreads(int numberOfThreads);
	}
}
