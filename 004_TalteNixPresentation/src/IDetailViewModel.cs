namespace TalteNix.Presentation
{
    /// <summary>
    /// <para>Defines the additional semantics required by a ViewModel in a Master-Detail relationship.</para>
    /// </summary>
    public interface IDetailViewModel
    {
        /// <summary>
        /// <para>Whether the model is fully assigned and valid, meaning this view model can be used as part of a 
        /// ViewModel navigation system, like a wizard.</para>
        /// </summary>
        bool CanChangeModel { get; }
    }
}
