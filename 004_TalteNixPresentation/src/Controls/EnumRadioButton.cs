/*
 * Radio button tied to an enum: EnumValue is the member this button stands for, and EnumBinding is
 * the bound selection. Changes to either property, and the Loaded event, call SetChecked, which
 * checks the button only when the two compare equal. When the user checks the button, EnumValue is
 * written back into EnumBinding, and other buttons bound to the same source re-evaluate through
 * their own change callback. A button with no content labels itself from the member's
 * DescriptionAttribute or from its name split into words by ToWords.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.ComponentModel;
using System.Text;
using System.Reflection;

namespace TalteNix.Presentation.Controls
{
    public class EnumRadioButton : RadioButton
    {
        private const Char Underscore = '_';
        private const Char SingleSpace = ' ';
        /// <summary>
        /// Means no previous character at the start of ToWords, and tells RequiresWordSeparator not
        /// to add a space there.
        /// </summary>
        private const Char None = '\0';

        #region Dependency Properties

        /// <summary>
        /// Typed as object rather than Enum, and binds two-way by default, so a check reaches the
        /// source without setting Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty EnumBindingProperty =
            DependencyProperty.Register( "EnumBinding", typeof(object), typeof(EnumRadioButton),
                new FrameworkPropertyMetadata()
                {
                    BindsTwoWayByDefault = true, PropertyChangedCallback = OnEnumBindingChanged
                } );

        public static readonly DependencyProperty EnumValueProperty =
            DependencyProperty.Register( "EnumValue", typeof(Enum), typeof(EnumRadioButton),
                new FrameworkPropertyMetadata() { PropertyChangedCallback = OnEnumValueChanged } );

        public EnumRadioButton()
        {
            this.Loaded += OnLoaded;
            this.Checked += OnChecked;
        }

        #endregion

        #region Properties

        public object EnumBinding
        {
            get
            {
                return GetValue( EnumBindingProperty );
            }
            set
            {
                SetValue( EnumBindingProperty, value );
            }
        }

        public Enum EnumValue
        {
            get
            {
                return (Enum)GetValue( EnumValueProperty );
            }
            set
            {
                SetValue( EnumValueProperty, value );
            }
        }

        #endregion

        #region Methods

        ///
        /// OnEnumBindingChanged
        ///
        public static void OnEnumBindingChanged( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args )
        {
            var enumRadioButton = dependencyObject as EnumRadioButton;
            if(enumRadioButton != null)
               enumRadioButton.SetChecked();
        }

        ///
        /// OnEnumValueChanged
        ///
        public static void OnEnumValueChanged( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args )
        {
            var enumRadioButton = dependencyObject as EnumRadioButton;
            if(enumRadioButton != null)
               enumRadioButton.SetChecked();
        }

        ///
        /// ToWords
        ///
        public static string ToWords( string value ) => ToWords( value, uppercaseBoundary: true );

        ///
        /// ToWords
        ///
        public static string ToWords( string value, bool uppercaseBoundary )
        {
            var builder = new StringBuilder();
            var inWord = false;
            var previousChar = None;

            // For example, "HelloWorld" gives "Hello World", "foo_bar" gives "Foo Bar" and "Item2"
            // gives "Item 2". "ABC" stays "ABC", because a capital after a capital adds no space.
            for(var i = 0; i < value.Length; ++i)
            {
                var currentChar = value[ i ];
                // Runs of whitespace collapse to one space. The space itself is appended below and
                // clears inWord, since it is not a letter.
                if(Char.IsWhiteSpace( currentChar ))
                {
                    currentChar = SingleSpace;
                    if(previousChar == SingleSpace)
                        continue;
                }
                else if(currentChar == Underscore)
                {
                    // The underscore itself is dropped. Remembering it as previousChar makes the
                    // next word start with a space; at the start of the text or after a space,
                    // previousChar is kept so that no extra space is added.
                    previousChar = InsertWhitespaceBeforeUnderscore( previousChar );
                    inWord = false;
                    continue;
                }

                if(IsWordStartBoundary( previousChar, currentChar, inWord ))
                {
                    if(RequiresWordSeparator( previousChar, currentChar ))
                        builder.Append( SingleSpace );

                    builder.Append( uppercaseBoundary ? Char.ToUpper( currentChar ) : currentChar );
                    inWord = true;
                }
                else
                {
                    builder.Append( currentChar );
                    // A digit or punctuation mark ends a word, so a lowercase letter after it
                    // starts a new one: "2b" becomes "2B".
                    inWord = Char.IsLetter( currentChar );
                }
                previousChar = currentChar;
            }

            return builder.ToString();
        }

        ///
        /// OnLoaded
        ///
        public void OnLoaded( object sender, RoutedEventArgs e )
        {
            SetChecked();
        }

        ///
        /// OnChecked
        ///
        public void OnChecked( object sender, RoutedEventArgs e )
        {
            // Writes back only on a real check, with both values set and of the same enum type, so
            // a button for another enum never overwrites the selection.
            if(IsChecked != true || EnumValue == null || EnumBinding == null || EnumValue.GetType() != EnumBinding.GetType())
               return;

            EnumBinding = EnumValue;
        }

        ///
        /// IsWordStartBoundary
        ///
        private static bool IsWordStartBoundary( Char previousChar, Char currentChar, bool inWord )
        {
            // A capital always starts a word, and a lowercase letter starts one only outside a
            // word, so "Ab" stays one word. A digit starts a word only after a non-digit.
            if(Char.IsUpper( currentChar ))
               return true;
            if(Char.IsLetter( currentChar ))
               return !inWord && !Char.IsUpper( previousChar );

            return Char.IsDigit( currentChar ) && !Char.IsDigit( previousChar );
        }

        ///
        /// RequiresWordSeparator
        ///
        private static bool RequiresWordSeparator( Char previousChar, Char currentChar )
        {
            // No space is added at the start of the text or after a space.
            if(ShouldSkipWhitespaceNormalization( previousChar ))
                return false;
            if(previousChar == Underscore)
                return true;
            if(Char.IsUpper( currentChar ))
                return Char.IsLower( previousChar );
            if(Char.IsDigit( currentChar ))
                return !Char.IsDigit( previousChar );

            // Reached only for letters that are neither upper case nor digits. A lowercase letter
            // gets no space, as after the '-' in "a-b", while other letters do.
            return !Char.IsLower( currentChar );
        }

        ///
        /// SetChecked
        ///
        private void SetChecked()
        {
            // This also unchecks the button when the values differ, which is how the other buttons
            // of a group clear when EnumBinding changes.
            IsChecked = ( EnumValue != null ) && ( EnumValue.CompareTo( EnumBinding ) == 0 );

            // Content set by a caller is kept; only a button without content gets a generated
            // label.
            if(!HasContent && EnumValue != null)
               AutoPopulateContent();
        }

        ///
        /// AutoPopulateContent
        ///
        private void AutoPopulateContent()
        {
            string member = EnumValue.ToString();
            var da = (DescriptionAttribute)Attribute.GetCustomAttribute( EnumValue.GetType().GetField( member ), typeof(DescriptionAttribute) );

            if(da != null && !string.IsNullOrEmpty( da.Description ))
            {
                Content = da.Description;
                return;
            }

            Content = ToWords( member );
        }

        private static bool ShouldSkipWhitespaceNormalization( Char previousChar ) => previousChar == None || previousChar == SingleSpace;

        private static Char InsertWhitespaceBeforeUnderscore( Char previousChar )
        {
            switch(previousChar)
            {
                case None:
                case SingleSpace:
                   return previousChar;

                default:
                   return Underscore;
            }
        }

        #endregion
    }
}
