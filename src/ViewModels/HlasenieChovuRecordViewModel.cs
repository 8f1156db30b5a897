/*
 * IHlasenieRecord row holding a RegisterViewModel, a nullable PociatocnyStav, and PresunyGroup
 * tuples of one string and two ints.
 */
using WeldeTia.Interfaces;
using System.Collections.Generic;
using System;
using WeldeTia.db;

namespace WeldeTia.ViewModels
{
    public class HlasenieChovuRecordViewModel : IHlasenieRecord
    {
        public IEnumerable<Tuple<string, int, int>> PresunyGroup { get; set; }
        public int? PociatocnyStav { get; set; }
        public RegisterViewModel Record { get; set; }
    }
}
