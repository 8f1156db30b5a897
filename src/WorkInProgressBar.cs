using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WeldeTia
{
    /// <summary>
    /// The one busy state of the program, shown in the main window's status bar. Set from the UI
    /// thread or from background work; the notifications of these scalar properties reach WPF
    /// bindings from any thread.
    /// </summary>
    public class WorkInProgressBar : INotifyPropertyChanged
    {
        public static WorkInProgressBar Instance { get; } = new WorkInProgressBar();

        private bool isWorkInProgress;
        private string text;

        public event PropertyChangedEventHandler PropertyChanged;

        private WorkInProgressBar() { }

        public bool IsWorkInProgress
        {
            get { return isWorkInProgress; }
            private set { isWorkInProgress = value; OnPropertyChanged(); }
        }

        public string Text
        {
            get { return text; }
            private set { text = value; OnPropertyChanged(); }
        }

        public void SetWorkInProgress(bool isWorkInProgress, string text)
        {
            this.IsWorkInProgress = isWorkInProgress;
            this.Text = text;
        }

        /// <summary>
        /// Changes only the text of the work already in progress.
        /// </summary>
        public void SetWorkInProgress(string text)
        {
            this.Text = text;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
