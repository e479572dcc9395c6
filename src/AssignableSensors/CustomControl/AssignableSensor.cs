/*
 * Holds one sensor entry with a display name, an identifier and two flags, each stored through the
 * base class SetProperty. The four-argument constructor sets every value, and the three-argument
 * one reuses the id as the name.
 */
using Teltonika.WPF.Base;
using System.Globalization;

namespace FMB.Configurator.AssignableSensors.CustomControl
{
    public class AssignableSensor : Model
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private string _id;
        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        private bool _isSelectable;
        public bool IsSelectable
        {
            get { return _isSelectable; }
            set { SetProperty(ref _isSelectable, value); }
        }
        
        private bool _isVisible;

        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value); }
        }

        /// <summary>
        /// Values are assigned through the properties rather than the fields, so SetProperty runs
        /// for each one.
        /// </summary>
        public AssignableSensor(string name, string id, bool isSelectable, bool isVisible)
        {
            Name = name;
            Id = id;
            IsSelectable = isSelectable;
            IsVisible = isVisible;
        }

        /// <summary>
        /// string.ToString with a format provider returns the same string, so an entry built this
        /// way has Name equal to Id, e.g. id "7" gives name "7".
        /// </summary>
        public AssignableSensor(string id, bool isSelectable, bool isVisible) : this(
            id.ToString(CultureInfo.InvariantCulture), id, isSelectable, isVisible)
        {

        }
    }
}
