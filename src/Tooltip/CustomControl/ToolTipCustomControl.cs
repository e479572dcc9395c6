/*
 * Shows a localized tooltip with a header, a body, an optional id line and an optional description
 * area. Pressing F1 sends the tooltip's help object to Messenger subscribers. On Opened the
 * control translates its key into a ToolTipObject, fills or hides the template parts found in
 * OnApplyTemplate and attaches a key-up handler to the active window; Closed detaches it. The text
 * comes from Localizable when that is set, otherwise from ToolTipLocalizableString and
 * DefaultString.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using UI.Core.EventMessenger;
using UI.Core.Factory.Controls;
using UI.Core.Localization;
using Application = System.Windows.Application;

namespace FMB.Configurator.Tooltip.CustomControl
{
    [TemplatePart(Name = "MainBorder", Type = typeof(Border))]
    [TemplatePart(Name = "HeaderTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "IdTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "BodyTextBlock", Type = typeof(TextBlock))]
    [TemplatePart(Name = "Line", Type = typeof(Line))]
    [TemplatePart(Name = "DescriptionPanel", Type = typeof(DockPanel))]
    public class ToolTipControl : ToolTip
    {
        private HelpObject _helpObject;
        private Window _keyUpWindow;
        private Border _mainBorderElement;
        private TextBlock _headerTextBlockElement;
        private TextBlock _idTextBlockElement;
        private TextBlock _bodyTextBlockElement;
        private Line _lineElement;
        private DockPanel _descriptionPanelElement;


        public ToolTipControl()
        {
            // Ties the control to its own default style, whose template should contain the parts
            // named in the attributes above.
            DefaultStyleKey = typeof(ToolTipControl);

            Opened += ToolTipControl_Opened;
            Closed += ToolTipControl_Closed;
        }

        private void ToolTipControl_Opened(object sender, RoutedEventArgs e)
        {
            // With neither a Localizable nor a key string there is nothing to translate, so the
            // border is hidden and no key handler is attached.
            if (Localizable == null && string.IsNullOrEmpty(ToolTipLocalizableString))
            {
                MainBorderElement.Visibility = Visibility.Hidden;
                return;
            }
            
            var translationKey = Localizable != null ? Localizable.TooltipLocalizationKey : ToolTipLocalizableString;
            var defaultLocalizedValue = Localizable != null ? Localizable.UnlocalizedValue : DefaultString;
            // Only a Localizable supplies format parameters; the string path translates with none.
            var param = Localizable != null ? Localizable.Params : null;
            
            ToolTipObject toolTipObject =
                Teltonika.Wpf.Localization.LanguageDictionary.Current.Translate<ToolTipObject>(translationKey,
                    defaultLocalizedValue, param);
            // sender is this control, so its own DataContext decides whether the id line is shown.
            var shouldHideControlId = ShouldHideControlId(sender as ToolTipControl);
            UpdateControls(toolTipObject, shouldHideControlId);

            // Only the window active at opening gets the F1 handler. It is remembered so Closed
            // can detach it from that same window. If no window is active, F1 does nothing for
            // this tooltip.
            var currentWindow = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
            if (currentWindow != null)
            {
                Keyboard.AddKeyUpHandler(currentWindow, OnKeyUp);    
                _keyUpWindow = currentWindow;
            }
        }

        /// <summary>
        /// A tooltip whose DataContext is a ListControl never shows its id.
        /// </summary>
        private bool ShouldHideControlId(ToolTipControl toolTipControl)
        {
            return toolTipControl.DataContext is ListControl;
        }

        private void ToolTipControl_Closed(object sender, RoutedEventArgs e)
        {
            // The handler is removed from the window it was added to on open, wherever focus is now.
            if (_keyUpWindow != null)
            {
                Keyboard.RemoveKeyUpHandler(_keyUpWindow, OnKeyUp);
                _keyUpWindow = null;
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Only F1 acts. It sends the help object saved by the last UpdateControls call, and
            // sends nothing when that object is null.
            if (e.Key != Key.F1)
            {
                return;
            }

            if (_helpObject != null)
            {
                Messenger.Instance.Send(new ToolTipEventArgs(_helpObject));
            }
        }

        /// <summary>
        /// A null result, or one without available info, hides the whole border. Otherwise the
        /// header and body are set, and an id of 42 shows as "Id: 42" unless the object is
        /// parameterless or the caller hides it. The line and description panel follow
        /// HaveDescription. Hidden keeps the space of the hidden parts in the layout, unlike
        /// Collapsed.
        /// </summary>
        private void UpdateControls(ToolTipObject toolTipObject, bool shouldHideControlId)
        {
            if (toolTipObject == null)
            {
                MainBorderElement.Visibility = Visibility.Hidden;
                return;
            }

            if (!toolTipObject.InfoAvailable)
            {
                MainBorderElement.Visibility = Visibility.Hidden;
                return;
            }
            MainBorderElement.Visibility = Visibility.Visible;
            HeaderTextBlockElement.Text = toolTipObject.ToolTipHeader;
            BodyTextBlockElement.Text = toolTipObject.ToolTipBody;
            if (toolTipObject.Parameterless || shouldHideControlId)
            {
                IdTextBlockElement.Visibility = Visibility.Hidden;
            }
            else
            {
                IdTextBlockElement.Visibility = Visibility.Visible;
                IdTextBlockElement.Text = $"Id: {toolTipObject.Id}";
            }
            
            if (toolTipObject.HaveDescription)
            {
                LineElement.Visibility = Visibility.Visible;
                DescriptionPanelElement.Visibility = Visibility.Visible;
            }
            else
            {
                LineElement.Visibility = Visibility.Hidden;
                DescriptionPanelElement.Visibility = Visibility.Hidden;
            }

            _helpObject = toolTipObject.HelpObject;
        }
        
        public override void OnApplyTemplate()
        {
            // Each part is looked up by name, and a missing part or one of another type becomes
            // null. The methods above use these elements without null checks, so the template must
            // provide all six.
            MainBorderElement = GetTemplateChild("MainBorder") as Border;
            HeaderTextBlockElement = GetTemplateChild("HeaderTextBlock") as TextBlock;
            IdTextBlockElement = GetTemplateChild("IdTextBlock") as TextBlock;
            BodyTextBlockElement = GetTemplateChild("BodyTextBlock") as TextBlock;
            LineElement = GetTemplateChild("Line") as Line;
            DescriptionPanelElement = GetTemplateChild("DescriptionPanel") as DockPanel;
        }

        public Border MainBorderElement
        {
            get { return _mainBorderElement; }
            set
            {
                _mainBorderElement = value;
            }
        }

        public TextBlock HeaderTextBlockElement
        {
            get { return _headerTextBlockElement; }
            set
            {
                _headerTextBlockElement = value;
            }
        }

        public TextBlock IdTextBlockElement
        {
            get { return _idTextBlockElement; }
            set
            {
                _idTextBlockElement = value;
            }
        }

        public TextBlock BodyTextBlockElement
        {
            get { return _bodyTextBlockElement; }
            set
            {
                _bodyTextBlockElement = value;
            }
        }

        public Line LineElement
        {
            get { return _lineElement; }
            set
            {
                _lineElement = value;
            }
        }

        public DockPanel DescriptionPanelElement
        {
            get { return _descriptionPanelElement; }
            set
            {
                _descriptionPanelElement = value;
            }
        }

        /// <summary>
        /// Localizable takes precedence over the two string properties when the tooltip opens; all
        /// three default to null.
        /// </summary>
        public static readonly DependencyProperty LocalizableProperty =
            DependencyProperty.Register("Localizable", typeof(ILocalizable), typeof(ToolTipControl),
                new PropertyMetadata(null));

        public UI.Core.Localization.ILocalizable Localizable
        {
            get { return (UI.Core.Localization.ILocalizable) GetValue(LocalizableProperty); }
            set { SetValue(LocalizableProperty, value); }
        }
        
        public static readonly DependencyProperty ToolTipLocalizableStringProperty =
            DependencyProperty.Register("ToolTipLocalizableString", typeof(String), typeof(ToolTipControl),
                new PropertyMetadata(null));

        public string ToolTipLocalizableString
        {
            get { return (string) GetValue(ToolTipLocalizableStringProperty); }
            set { SetValue(ToolTipLocalizableStringProperty, value); }
        }
        
        public static readonly DependencyProperty DefaultStringProperty =
            DependencyProperty.Register("DefaultString", typeof(String), typeof(ToolTipControl),
                new PropertyMetadata(null));
        
        /// <summary>
        /// Default text passed to Translate along with ToolTipLocalizableString; it is ignored when
        /// Localizable is set.
        /// </summary>
        public string DefaultString
        {
            get { return (string) GetValue(DefaultStringProperty); }
            set { SetValue(DefaultStringProperty, value); }
        }

    }

    /// <summary>
    /// Message sent through Messenger when F1 is released while a tooltip is open; HelpObject is
    /// set only by the constructor.
    /// </summary>
    public class ToolTipEventArgs : EventArgs
    {
        public HelpObject HelpObject { get; private set; }

        public ToolTipEventArgs(HelpObject helpObject)
        {
            HelpObject = helpObject;
        }
    }
}
