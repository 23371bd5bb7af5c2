/*
 * Restyles a XAML-built drag-and-drop adorner when its drop state changes: the overridden handler
 * casts the changed object to this type and sets its border stroke and indicator image from
 * application resources looked up by key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NsDragAndDrop
{
    /// <summary>
    /// Interaction logic for TextDragDropAdorner.xaml
    /// </summary>
    public partial class TextDragDropAdorner : DragDropAdornerBase
    {
        // Constructors.
        public TextDragDropAdorner()
        {
            InitializeComponent();
        }

        // State change handler.
        public override void StateChangedHandler
        (
            DependencyObject                d,
            DependencyPropertyChangedEventArgs  e
        )
        {
            // The handler acts on the object whose state changed, not on this instance, and the
            // cast throws if that object is not a TextDragDropAdorner.
            TextDragDropAdorner
                ddAdorner
                        = (TextDragDropAdorner)d;

            // Any state other than the two handled leaves stroke and icon as they were.
            switch ((DropState)e.NewValue)
            {
                case DropState.CanDrop:
                    // The as cast yields null when a key is missing or holds another type, which
                    // clears the stroke or image.
                    ddAdorner.back.Stroke
                        = Application.Current.Resources
                            ["canDropBrush"] as SolidColorBrush;

                    ddAdorner.indicator.Source
                        = Application.Current.Resources
                            ["dropIcon"] as DrawingImage;

                    break;

                case DropState.CannotDrop:
                    ddAdorner.back.Stroke
                        = Application.Current.Resources
                            ["solidRed"] as SolidColorBrush;

                    ddAdorner.indicator.Source
                        = Application.Current.Resources
                            ["noDropIcon"] as DrawingImage;

                    break;
            }
        }
    }
}
