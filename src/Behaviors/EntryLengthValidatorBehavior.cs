/*
 * Caps the length of an Entry's text: while attached, the behavior checks every text change and,
 * when the text grows past MaxLength, puts the previous text back. OnAttachedTo and
 * OnDetachingFrom pair the subscribe and unsubscribe so the handler runs only while attached.
 */
using Xamarin.Forms;

namespace Dortanex.Behaviors
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        /// <summary>
        /// A strict greater-than check means exactly MaxLength characters is accepted; left at 0,
        /// any non-empty text is reverted.
        /// </summary>
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;

            // Example: with MaxLength 5, typing a sixth character after "abcde" restores "abcde".
            if(entry.Text != null && entry.Text.Length > MaxLength)
            {
                // Unhooked while restoring, so that setting Text does not re-enter this handler;
                // hooked again right after.
                entry.TextChanged -= OnEntryTextChanged;
                entry.Text = e.OldTextValue;
                entry.TextChanged += OnEntryTextChanged;
            }
        }
    }
}
