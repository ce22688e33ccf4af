namespace QuanoRen.Core.Helpers.Utilities
{
    /// <summary>
    /// An item that holds nothing worth saving.
    /// </summary>
    public interface IEffectivelyDefault
    {
        bool IsEffectivelyDefault { get; }
    }
}
