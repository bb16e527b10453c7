using System;

/// <summary>A day's data as a download leaves it in the local database: two routes of group 1.</summary>
static class Data
{
	public static double Today { get { return (DateTime.Today - new DateTime (1970, 1, 1)).TotalSeconds; } }

	public static void Routes (App a)
	{
		a.Sql ("Update Params SET dbname='demo', IdGrup=1, Disc1=50, Disc2=25, Disc3=10, SerieCasa='AB123', CF='12345678'",
			"Insert Into Localitati Values('Alba', 1, 23.57, 46.07), ('Sebes', 2, 23.57, 45.96), ('Cugir', 3, 23.36, 45.84), ('Local', 4, 0, 0)",
			"Insert Into Trasee Values(1, 'Alba - Cugir', 101, 0), (2, 'Sebes - Alba', 102, 0)",
			"Insert Into Tarife Values(1, 1, 2, 12.50), (1, 1, 3, 20), (1, 1, 4, 3), (1, 2, 3, 8), (1, 2, 4, 3), (2, 2, 1, 9)",
			"Insert Into TraseeCurse Values(1, '07:00', '08:00', 'Dimineata', 30, 1, 0, 0), (1, '09:30', '10:30', '', 30, 1, 0, 0)," +
			" (1, '10:00', '11:00', 'Weekend', 30, 0, 1, 0), (1, '12:00', '13:00', 'Scoala', 30, 0, 0, 1), (2, '08:15', '09:00', '', 20, 1, 1, 0)",
			"CREATE TABLE Users (Id INTEGER (4), UserName TEXT (80), Pwd TEXT (16))",
			"Insert Into Users Values(7, 'Ion Sofer', '1234')");
	}

	/// <summary>Today is a weekday of the LV timetable (or a holiday when sl, school day when cs).</summary>
	public static void Calendar (App a, int sl, int cs)
	{
		a.Query ("Insert Into CalendarCurse Values(@p0, @p1, @p2)", Today, sl, cs);
	}

	public static bool Weekday { get { return DateTime.Today.DayOfWeek != DayOfWeek.Saturday && DateTime.Today.DayOfWeek != DayOfWeek.Sunday; } }
}
