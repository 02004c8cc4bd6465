using System;

namespace TalteNix.Core.Progress
{
	/// <summary>
	///   Reports a single progress context. This is different than IProgressReporter since
	///   it only reports one context monolithically (IProgressReporter has to coordiante
	///   levels of effort). This abstracts away the differences between a CrossThread
	///   float, the UI ProgressBar class and the Dashboard Progress class.
	/// </summary>
	public interface IProgressReport : IDisposable
	{
		/// <summary>
		///   Called before progress starts, should contain the at-hand tasks name. Will
		///   be visible to the user.
		/// </summary>
		string Title { get; set; }

		/// <summary>
		///   Called prior to percentage updates, should describe the currently undertaken
		///   subtask.
		/// </summary>
		string Caption { set; get; }
		
		/// <summary>
		///   If set to true the UI will know to display an intermediate percentage style, 
		/// normall as a bubble running back and forth, otherwise it will be determinite with
		/// a prettty background under the percentage.
		/// </summary>
		bool Indeterminate { get; set; }

		/// <summary>
		///   If set to true the underlying UI that displays progress will also display 
		/// a cancel button that will allow the user to stop if by setting
		///  CancellationRequested to true.
		/// </summary>
		bool SupportsCancellation { get; set; }

		/// <summary>
		///   This is handled by the UI. It will be set to true if the CancellationRequested
		///   by the user.
		/// </summary>
		bool CancellationRequested { get; set; }

		/// <summary>
		///   This is the monolithic value representng the (0-100) progress complete.
		///   It must updated in order for updates to.
		/// </summary>
		double PercentageComplete { get; set; }

		/// <summary>
		///   This is used to limit the number of unnecessary updates. If the value from
		///   the last ProrgressReport.Update is not at least this much different (as measured
		///   by absolute change) then the UI will ignore it.
		/// </summary>
		double MinUpdatePercentageChange { get; set; }

		/// <summary>
		///    Clears the progress. The UI may use this to reset out on completion.
		/// </summary>
		void Clear();
	}
}
