/*
 * IHlasenieRecord row with a RegisterViewModel and PresunyGroup tuples carrying one string and a
 * single int.
 */
using WeldeTia.Interfaces;
using System.Collections.Generic;
using System;

namespace WeldeTia.ViewModels
{
    public class HlasenieLiahneRecordViewModel : IHlasenieRecord
    {
        public RegisterViewModel Record { get; set; }

        public IEnumerable<Tuple<string, int>> PresunyGroup { get; set; }
    }
}
