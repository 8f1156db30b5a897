/*
 * Checks `RegisterComparer` in both directions. The descending order reverses only the date, and
 * same-day ties are broken by ascending `Druh`, then `Kategoria`, then counterpart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeldeTia.Comparers;
using WeldeTia.db;
using WeldeTia.Enums;
using Xunit;

namespace WeldeTia.Tests
{
    public class RegisterComparerTests
    {
        /// <summary>
        /// Only day, `Druh`, `Kategoria` and counterpart vary; `Charakter` is fixed, so it never
        /// decides the order.
        /// </summary>
        static Register Zaznam(int den, int druh, char kategoria, string odberatel) =>
            new Register { Datum = new DateTime(2026, 3, den), Druh = druh, Kategoria = kategoria, Charakter = "A", Dodavatel_Odberatel = odberatel };

        [Fact]
        public void RegisterRowsSortByDateThenDruhKategoriaAndCounterpart()
        {
            var zaznamy = new List<Register>
            {
                Zaznam(1, 2, 'B', null), Zaznam(5, 2, 'B', "SK1234"), Zaznam(5, 1, 'B', null),
                Zaznam(5, 2, 'A', null), Zaznam(5, 2, 'B', null), Zaznam(3, 1, 'A', null),
            };

            // The four day-5 rows come out as 1B, 2A, 2B(null), 2B(SK1234), which shows that
            // `Druh` and `Kategoria` still ascend under DESC.
            var zostupne = zaznamy.OrderBy(x => x, new RegisterComparer(SortOrder.DESC)).ToList();
            Assert.Equal(new[] { 5, 5, 5, 5, 3, 1 }, zostupne.Select(x => x.Datum.Day));
            // Same day: Druh, then Kategoria, then the counterpart (no counterpart first).
            Assert.Equal(new[] { "1B", "2A", "2B", "2B" }, zostupne.Take(4).Select(x => $"{x.Druh}{x.Kategoria}"));
            // The two 2B rows differ only by counterpart, and the one with none comes first.
            Assert.Null(zostupne[2].Dodavatel_Odberatel);
            Assert.Equal("SK1234", zostupne[3].Dodavatel_Odberatel);

            // Only the days are checked for ASC, giving 1, 3, then the four day-5 rows.
            var vzostupne = zaznamy.OrderBy(x => x, new RegisterComparer(SortOrder.ASC)).Select(x => x.Datum.Day);
            Assert.Equal(new[] { 1, 3, 5, 5, 5, 5 }, vzostupne);
        }
    }
}
