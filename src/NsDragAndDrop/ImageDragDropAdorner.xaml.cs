using System.Windows;
using System.Windows.Controls;

namespace NsDragAndDrop
{
    /// <summary>
    /// Interaction logic for ImageDragDropAdorner.xaml
    /// </summary>
    public partial class ImageDragDropAdorner : DragDropAdornerBase
    {
        // Constructors.
        public ImageDragDropAdorner()
        {
            // The XAML adds no elements of its own, unlike the text adorner.
            InitializeComponent();
        }
    }
}
