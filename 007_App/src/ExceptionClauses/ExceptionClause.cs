/*
 * Holds one exception-handling clause as eight values: try, handler and filter bounds, the clause
 * kind and the catch kind. Equality covers all eight values. It also decides whether a thrown
 * exception is caught by a Catch clause. ClauseMap relies on this equality to merge runs and reuse
 * clause arrays, so Equals and GetHashCode have to cover the same fields.
 */
using App.Text;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GiKtwGlDhsJxip16GOf5;
using PbYUtolDYslffA7yJGd5;
namespace ExceptionClauses;

[Description("~A17C0D2E/99023F7E1179B0C9")]
internal struct ExceptionClause : IEquatable<ExceptionClause>
{
	private int tryStart;

	private ClauseKind kind;

	private CatchKind catchType;

	private int tryEnd;

	private int handlerStart;

	private int handlerEnd;

	private int filterStart;

	private int filterEnd;

	/// <summary>
	/// handlerEnd, filterStart and filterEnd default to -1 when omitted.
	/// </summary>
	public ExceptionClause(int tryStart, ClauseKind kind, CatchKind catchType, int tryEnd, int handlerStart, int handlerEnd = -1, int filterStart = -1, int filterEnd = -1)
	{
		this.tryStart = tryStart;
		this.kind = kind;
		this.catchType = catchType;
		this.tryEnd = tryEnd;
		this.handlerStart = handlerStart;
		this.handlerEnd = handlerEnd;
		this.filterStart = filterStart;
		this.filterEnd = filterEnd;
	}

	public int GetTryStart()
	{
		return tryStart;
	}

	public void SetTryStart(int value)
	{
		tryStart = value;
	}

	public ClauseKind GetKind()
	{
		return kind;
	}

	public void SetKind(ClauseKind value)
	{
		kind = value;
	}

	public CatchKind GetCatchType()
	{
		return catchType;
	}

	public void SetCatchType(CatchKind value)
	{
		catchType = value;
	}

	public int GetTryEnd()
	{
		return tryEnd;
	}

	public void SetTryEnd(int value)
	{
		tryEnd = value;
	}

	public int GetHandlerStart()
	{
		return handlerStart;
	}

	public void SetHandlerStart(int value)
	{
		handlerStart = value;
	}

	public int GetHandlerEnd()
	{
		return handlerEnd;
	}

	public void SetHandlerEnd(int value)
	{
		handlerEnd = value;
	}

	public int GetFilterStart()
	{
		return filterStart;
	}

	public void SetFilterStart(int value)
	{
		filterStart = value;
	}

	public int GetFilterEnd()
	{
		return filterEnd;
	}

	public void SetFilterEnd(int value)
	{
		filterEnd = value;
	}

	/// <summary>
	/// Only Catch clauses can match; every other kind returns false before the exception is
	/// inspected. A CatchKind is matched by a type test, or by a lookup in runtimeHandles for
	/// TypeHandle.
	/// </summary>
	internal bool IsCatchMatch(Exception exception, object[] runtimeHandles)
	{
		bool matches = GetKind() == ClauseKind.Catch;
		if (matches)
		{
			bool result;
			CatchKind catchKind = GetCatchType();
			switch (catchKind)
			{
			// The type tests below also accept derived exceptions. For example, Arithmetic catches
			// DivideByZeroException and OverflowException, because both derive from
			// ArithmeticException.
			case CatchKind.DivideByZero:
				result = exception is DivideByZeroException;
				break;
			case CatchKind.Arithmetic:
				result = exception is ArithmeticException;
				break;
			case CatchKind.SystemError:
				result = exception is SystemException;
				break;
			case CatchKind.TypeHandle:
			{
				// filterEnd serves as an index into runtimeHandles here. The unsigned compare
				// treats a negative value, such as the default -1, as out of range, which gives no
				// match.
				bool inRange = (uint)GetFilterEnd() < (uint)runtimeHandles.Length;
				if (inRange)
				{
					object handle = runtimeHandles[GetFilterEnd()];
					bool flag;
					// An entry may be a Type or a RuntimeTypeHandle; any other object gives no
					// match.
					Type type = handle as Type;
					if (type == null)
					{
						if (handle is RuntimeTypeHandle runtimeTypeHandle)
						{
							Type type2 = Type.GetTypeFromHandle(runtimeTypeHandle);
							bool flag2;
							if (type2 != null)
							{
								flag2 = type2.IsInstanceOfType(exception);
							}
							else
							{
								flag2 = false;
							}
							flag = flag2;
						}
						else
						{
							flag = false;
						}
					}
					else
					{
						flag = type.IsInstanceOfType(exception);
					}
					inRange = flag;
				}
				result = inRange;
				break;
			}
			case CatchKind.Overflow:
				result = exception is OverflowException;
				break;
			case CatchKind.ArgumentOutOfRange:
				result = exception is ArgumentOutOfRangeException;
				break;
			// Any catches every exception.
			case CatchKind.Any:
				result = true;
				break;
			// Catch kinds not listed here never match.
			default:
				result = false;
				break;
			}
			matches = result;
		}
		return matches;
	}

	public override string ToString()
	{
		// Returns the same formatted text for every clause, whatever its fields.
		return NumberText.FormatInt(30224);
	}

	public static bool operator !=(ExceptionClause a, ExceptionClause b)
	{
		return !(a == b);
	}

	public static bool operator ==(ExceptionClause a, ExceptionClause b)
	{
		return a.Equals(b);
	}

	public override int GetHashCode()
	{
		// Folds all eight fields in the same order Equals compares them, so equal clauses hash
		// alike.
		return ((((((EqualityComparer<int>.Default.GetHashCode(tryStart) * -1521134295 + EqualityComparer<ClauseKind>.Default.GetHashCode(kind)) * -1521134295 + EqualityComparer<CatchKind>.Default.GetHashCode(catchType)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(tryEnd)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(handlerStart)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(handlerEnd)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(filterStart)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(filterEnd);
	}

	public override bool Equals(object obj)
	{
		if (obj is ExceptionClause)
		{
			return Equals((ExceptionClause)obj);
		}
		return false;
	}

	/// <summary>
	/// Two clauses are equal only when all eight fields match; ClauseMap uses this equality through
	/// ==.
	/// </summary>
	public bool Equals(ExceptionClause other)
	{
		if (EqualityComparer<int>.Default.Equals(tryStart, other.tryStart) && EqualityComparer<ClauseKind>.Default.Equals(kind, other.kind) && EqualityComparer<CatchKind>.Default.Equals(catchType, other.catchType) && EqualityComparer<int>.Default.Equals(tryEnd, other.tryEnd) && EqualityComparer<int>.Default.Equals(handlerStart, other.handlerStart) && EqualityComparer<int>.Default.Equals(handlerEnd, other.handlerEnd) && EqualityComparer<int>.Default.Equals(filterStart, other.filterStart))
		{
			return EqualityComparer<int>.Default.Equals(filterEnd, other.filterEnd);
		}
		return false;
	}

	public void Deconstruct(out int tryStart, out ClauseKind kind, out CatchKind catchType, out int tryEnd, out int handlerStart, out int handlerEnd, out int filterStart, out int filterEnd)
	{
		tryStart = GetTryStart();
		kind = GetKind();
		catchType = GetCatchType();
		tryEnd = GetTryEnd();
		handlerStart = GetHandlerStart();
		handlerEnd = GetHandlerEnd();
		filterStart = GetFilterStart();
		filterEnd = GetFilterEnd();
	}
}
