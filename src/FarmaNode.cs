using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using WeldeTia.db;

namespace WeldeTia
{
    /// <summary>
    /// One farm in the main window's tree. Its children are the register, hlásenia and presuny
    /// nodes, each with the years and months in which the farm has records.
    /// </summary>
    public class FarmaNode
    {
        public Farma Farma { get; }

        /// <summary>
        /// Always [0] register, [1] hlásenia, [2] presuny. MainWindow reads the nodes by index.
        /// </summary>
        public List<ChildNode> ChildNodes { get; }

        public FarmaNode(Farma farma)
        {
            this.Farma = farma;
            this.ChildNodes = new List<ChildNode> { new RegisterNode(this), new HlaseniaNode(this), new PresunyNode(this) };
        }

        /// <summary>
        /// Wraps the nodes in a view sorted by the given property, newest first. Nodes added to
        /// the source collection later take their sorted place in the view.
        /// </summary>
        private static CollectionViewSource NewestFirst<T>(IEnumerable<T> nodes, string property)
        {
            var source = new CollectionViewSource { Source = new ObservableCollection<T>(nodes) };
            source.SortDescriptions.Add(new SortDescription(property, ListSortDirection.Descending));
            return source;
        }

        /// <summary>
        /// Any node below the farm. Year and Month narrow the records shown for it: null Year
        /// means all the farm's records, null Month the whole year. ParentType is the kind of
        /// subtree (RegisterNode, HlaseniaNode or PresunyNode) the node belongs to, and the panel
        /// shown for the node is chosen by it.
        /// </summary>
        public abstract class ChildNode
        {
            public Farma Farma { get; }
            public int? Year { get; }
            public int? Month { get; }
            public Type ParentType { get; }

            /// <summary>
            /// Source is an ObservableCollection of YearNode. Only the register, hlásenia and
            /// presuny nodes have years; on year and month nodes it is null.
            /// </summary>
            public CollectionViewSource Years { get; }

            protected ChildNode(Farma farma, int? year, int? month, Type parentType)
            {
                this.Farma = farma;
                this.Year = year;
                this.Month = month;
                this.ParentType = parentType;
            }

            protected ChildNode(FarmaNode parent, IEnumerable<int> years) : this(parent.Farma, null, null, null)
            {
                this.ParentType = this.GetType();
                this.Years = NewestFirst(years.ToList().Select(x => new YearNode(x, parent, this.ParentType)), nameof(YearNode.Year));
            }
        }

        public class RegisterNode : ChildNode
        {
            public RegisterNode(FarmaNode parent) : base(parent, parent.Farma.GetRegisterYearGroups()) { }

            public override string ToString() => "Register";
        }

        /// <summary>
        /// Reports are made for the months with register records, so the years come from the
        /// register.
        /// </summary>
        public class HlaseniaNode : ChildNode
        {
            public HlaseniaNode(FarmaNode parent) : base(parent, parent.Farma.GetRegisterYearGroups()) { }

            public override string ToString() => "Hlásenia";
        }

        /// <summary>
        /// Only years and months with records that have a supplier or customer (a transfer).
        /// </summary>
        public class PresunyNode : ChildNode
        {
            public PresunyNode(FarmaNode parent) : base(parent, parent.Farma.GetPresunyYearGroups()) { }

            public override string ToString() => "Presuny";
        }

        public class YearNode : ChildNode
        {
            /// <summary>
            /// Source is an ObservableCollection of MonthNode, read from the database when the
            /// node is made. Under hlásenia it also holds the months of blank reports, which have
            /// no register records.
            /// </summary>
            public CollectionViewSource Months { get; }

            public YearNode(int year, FarmaNode parent, Type nodeType) : base(parent.Farma, year, null, nodeType)
            {
                var months = nodeType == typeof(PresunyNode) ? this.Farma.GetPresunyMonthGroups(year) : this.Farma.GetRegisterMonthGroups(year);
                if (nodeType == typeof(HlaseniaNode))
                    months = months.Union(this.GetCreatedHlasenia().Select(x => x.Key));
                this.Months = NewestFirst(months.ToList().Select(x => new MonthNode(x, year, this.Farma, nodeType)), nameof(MonthNode.Month));
            }
        }

        public class MonthNode : ChildNode
        {
            public MonthNode(int month, int year, Farma farma, Type nodeType) : base(farma, year, month, nodeType) { }
        }
    }
}
