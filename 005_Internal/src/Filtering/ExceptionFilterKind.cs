namespace Filtering;

/// <summary>
/// How ExceptionRegion.Matches tests a thrown exception.
/// </summary>
internal enum ExceptionFilterKind
{
    DivideByZero,
    Arithmetic,
    SystemException,
    TypeHandle,
    Overflow,
    ArgumentOutOfRange,
    All
}
