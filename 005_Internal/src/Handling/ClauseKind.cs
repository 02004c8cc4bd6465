namespace Handling;

/// <summary>
/// Kind of a protected region. Only Catch regions match an exception; RunTable reports whether
/// any LongPrefix or LongSuffix region is present.
/// </summary>
internal enum ClauseKind
{
    Catch,
    LongPrefix,
    LongSuffix
}
