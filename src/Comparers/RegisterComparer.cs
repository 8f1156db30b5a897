/*
 * Sorts register rows and their view models by date, in the direction chosen at construction, then
 * breaks ties in turn by Druh, Kategoria, Charakter, a fourth string key and KodKrajiny. Both
 * Compare overloads use the same chain. They differ only in the fourth key (RegCisloDO or
 * Dodavatel_Odberatel) and in how Charakter is compared.
 */
using System.Collections.Generic;
using WeldeTia.Enums;
using WeldeTia.ViewModels;
using WeldeTia.db;

namespace WeldeTia.Comparers
{
	public sealed class RegisterComparer : IComparer<RegisterViewModel>, IComparer<Register>
	{
		/// <summary>
		/// Set once in the constructor; only the date key follows it, and every tie-breaker always
		/// ascends.
		/// </summary>
		SortOrder _datumSortOrder;

		public RegisterComparer(SortOrder datumSortOrder)
		{
			_datumSortOrder = datumSortOrder;
		}

		public int Compare(RegisterViewModel x, RegisterViewModel y)
		{
			int result;

			switch (_datumSortOrder)
			{
				case SortOrder.ASC: result = x.Datum.CompareTo(y.Datum); break;
				case SortOrder.DESC: result = y.Datum.CompareTo(x.Datum); break;
				// A SortOrder value that is neither ASC nor DESC, such as a cast integer, falls
				// back to descending.
				default: result = y.Datum.CompareTo(x.Datum); break;
			}


			if (result == 0)
			{
				result = x.Druh.CompareTo(y.Druh);
				if (result == 0)
				{
					result = x.Kategoria.CompareTo(y.Kategoria);
					if (result == 0)
					{
						result = x.Charakter.CompareTo(y.Charakter);
						if (result == 0)
						{
							// string.Compare is culture-sensitive and sorts a null value before
							// any string.
							result = string.Compare(x.RegCisloDO, y.RegCisloDO);
							if (result == 0)
							{
								result = string.Compare(x.KodKrajiny, y.KodKrajiny);
							}
						}
					}
                }
				return result;
			}


			return result;
		}

		public int Compare(Register x, Register y)
		{
			int result;

			switch (_datumSortOrder)
			{
				case SortOrder.ASC: result = x.Datum.CompareTo(y.Datum); break;
				case SortOrder.DESC: result = y.Datum.CompareTo(x.Datum); break;
				default: result = y.Datum.CompareTo(x.Datum); break;
			}


			if (result == 0)
			{
				result = x.Druh.CompareTo(y.Druh);
				if (result == 0)
				{
					result = x.Kategoria.CompareTo(y.Kategoria);
					if (result == 0)
					{
						// Unlike the view-model overload, this compares Charakter with
						// string.Compare, so null values sort first.
						result = string.Compare(x.Charakter, y.Charakter);
						if (result == 0)
						{
							result = string.Compare(x.Dodavatel_Odberatel, y.Dodavatel_Odberatel);
							if (result == 0)
							{
								result = string.Compare(x.KodKrajiny, y.KodKrajiny);
							}
						}
					}
				}
				return result;
			}

			return result;
		}
	}
}
