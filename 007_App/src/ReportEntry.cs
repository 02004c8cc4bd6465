/// <summary>
/// One line of a report the native kernel hands over: a name, a whole number and two numbers, in
/// that order (Module1.ParseReportLines).
/// </summary>
internal sealed record ReportEntry(string Name, int Count, double FirstValue, double SecondValue);
