/*
 * One static instance, reached through Current, starts with the UI culture of the thread that
 * first uses the type. It raises CultureChanged only when a different culture is assigned.
 */
using System;
using System.Globalization;

namespace evdeza.company.outlook.addin.Presentation.WPF.MarkupExtensions
{
    /// <summary>
    /// Holds the add-in's current culture and tells subscribers when it changes.
    /// </summary>
    public class LocalizationSettings
    {
        private static readonly LocalizationSettings _current = new LocalizationSettings();
        private CultureInfo _currentCulture = CultureInfo.CurrentUICulture;

        private LocalizationSettings() { }

        public static LocalizationSettings Current
        {
            get { return _current; }
        }

        public event Action CultureChanged;

        public CultureInfo CurrentCulture
        {
            get { return _currentCulture; }
            set
            {
                // The static Equals treats equal cultures, or two nulls, as no change, so
                // assigning the same culture again raises no event.
                if (Equals(_currentCulture, value))
                    return;
                _currentCulture = value;
                CultureChanged?.Invoke();
            }
        }
    }
}
