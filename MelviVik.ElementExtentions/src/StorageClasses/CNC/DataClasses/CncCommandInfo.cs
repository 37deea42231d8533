/*
 * Holds one CNC command with its code, its distance from the start or end, its length and its
 * tolerance, and raises PropertyChanged whenever a property setter runs, so a bound view can
 * refresh. Values are stored as given, with no validation or conversion.
 */
namespace MelviVik.ElementExtentions.StorageClasses.CNC.DataClasses
{
    using System.ComponentModel;

    public class CncCommandInfo : INotifyPropertyChanged
    {
        private CncCommand command;
        private double commandLength;
        private double dimensionFromStartEnd;
        private double commandTolerance;
        /// <summary>
        /// Starts as an empty string so CommandCode is not null after the parameterless
        /// constructor, unless it is later set to null.
        /// </summary>
        private string commandCode = "";

        public CncCommandInfo()
        {

        }

        /// <summary>
        /// Writes the fields directly, so no PropertyChanged event is raised during construction.
        /// </summary>
        public CncCommandInfo(CncCommand command, string commandCode, double dimensionFromStartEnd, double commandLength, double commandTolerance)
        {
            this.command = command;
            this.commandCode = commandCode;
            this.dimensionFromStartEnd = dimensionFromStartEnd;
            this.commandLength = commandLength;
            this.commandTolerance = commandTolerance;
        }

        public CncCommand Command
        {
            get { return command; }
            // Raises the notification even when the new value equals the old one, because there is
            // no equality check.
            set { command = value; OnPropertyChanged(nameof(Command)); }
        }

        public string CommandCode
        {
            get { return commandCode; }
            set { commandCode = value; OnPropertyChanged(nameof(CommandCode)); }
        }

        public double DimensionFromStartEnd
        {
            get { return dimensionFromStartEnd; }
            set { dimensionFromStartEnd = value; OnPropertyChanged(nameof(DimensionFromStartEnd)); }
        }

        public double CommandTolerance
        {
            get { return commandTolerance; }
            set { commandTolerance = value; OnPropertyChanged(nameof(CommandTolerance)); }
        }

        public double CommandLength
        {
            get { return commandLength; }
            set { commandLength = value; OnPropertyChanged(nameof(CommandLength)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising the event when no handler is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
