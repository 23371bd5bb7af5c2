namespace nsPTZConfigure {
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using System.Net;
    
    /// <summary>
    /// Interaction logic for PTZConfigure.xaml
    /// </summary>
    public partial class PTZConfigure : UserControl {
        public bool IsActive = false;
        public string CameraIPAddress = null;
        public int CameraViscaAddress = 0;

        private bool _IsOpen = false;

        /// <summary>
        /// Конструктор
        /// </summary>

        public PTZConfigure() {
            InitializeComponent();
        }
        
        /// <summary>
        /// Открыть форму для внесения изменений.
        /// </summary>

        public void Open() {
            // A repeated Open does not reload the fields over the user's edits.
            if (_IsOpen) return;
            _IsOpen = true;
            Visibility = Visibility.Visible;

            checkBoxIsActive.IsChecked = IsActive;
            if (!string.IsNullOrEmpty(CameraIPAddress)) {
                // IPAddress.Parse throws on a malformed string; an empty value leaves the editor
                // showing its previous address.
                ipAddressCamera.SetIPAddress(IPAddress.Parse(CameraIPAddress));
            }
            // CameraViscaAddress is a zero-based index into the items, so 0 selects "1" and 6
            // selects "7".
            comboBoxViscaAddress.SelectedIndex = CameraViscaAddress;
            EnableControls();
        }

        /// <summary>
        /// Закрыть форму для внесения изменений.
        /// </summary>

        public void Close() {
            // Cancel is raised only when the panel is open.
            if (!_IsOpen) return;
            _IsOpen = false;
            Visibility = Visibility.Hidden;
            OnCancel(new EventArgs()); // Событие Cancel будет вызвано всегда, как будто нажата кнопка "Отмена"
        }
        
        /// <summary>
        /// Делает доступными управляющие элеиенты при установленном чекбоксе
        /// </summary>
        
        private void EnableControls() {
            bool c = checkBoxIsActive.IsChecked == true;
            // Hidden keeps the rows' space, so the layout does not shift.
            labelIPAddress.Visibility = c ? Visibility.Visible : Visibility.Hidden;
            ipAddressCamera.Visibility = c ? Visibility.Visible : Visibility.Hidden;
            labelViscaAddress.Visibility = c ? Visibility.Visible : Visibility.Hidden;
            comboBoxViscaAddress.Visibility = c ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Делает доступными управляющие элементы при изменении состояния чекбокса
        /// </summary>
        
        private void checkBoxIsActive_Click(object sender, RoutedEventArgs e) {
            EnableControls();
        }

        /// <summary>
        /// Обработчик кнопки "Применить". Перед закрытием проверят адрес ip если камера доступна
        /// 
        /// Одно из событий Cancel, Save будет вызовевано в зависимости от выбора
        /// </summary>

        private void buttonSave_Click(object sender, RoutedEventArgs e) {
            bool isActive = checkBoxIsActive.IsChecked == true;
            // When inactive, the previous address and VISCA values are kept unchanged.
            if (isActive) {
                string cameraIPAddress = ipAddressCamera.GetIPAddress();
                // With no address the panel stays open, no event is raised and nothing is stored.
                if (string.IsNullOrEmpty(cameraIPAddress)) {
                    ipAddressCamera.FocusOnEmpty();
                    return;
                }
                CameraIPAddress = cameraIPAddress;
                // The stored value is the zero-based index; no selection (-1) is stored as 0, the
                // item "1".
                CameraViscaAddress = comboBoxViscaAddress.SelectedIndex == -1 ? 0 : comboBoxViscaAddress.SelectedIndex;
            }
            IsActive = isActive;
            // Close is not called here because it would raise Cancel after Save.
            _IsOpen = false;
            Visibility = Visibility.Hidden;
            OnSave(new EventArgs());
        }

        /// <summary>
        /// Обработчик кнопки "Отмена" закрывает форму редактирования без сохранения значений
        /// 
        /// Одно из событий Cancel, Save будет вызовевано в зависимости от выбора
        /// </summary>
        
        private void buttonCancel_Click(object sender, RoutedEventArgs e) {
            _IsOpen = false;
            Visibility = Visibility.Hidden;
            OnCancel(new EventArgs());
        }

        /// <summary>
        /// Событие Cancel вызывается при нажаии кнопки отмены (закрытия формы без внесения изменений)
        /// </summary>
        
        public event EventHandler<EventArgs> Cancel;

        protected virtual void OnCancel(EventArgs e) {
            if (Cancel != null) {
                Cancel(this, e);
            }
        }

        /// <summary>
        /// Событие Save вызывается при нажаии кнопки Применить (закрытия формы со внесением изменений)
        /// </summary>
        
        public event EventHandler<EventArgs> Save;

        protected virtual void OnSave(EventArgs e) {
            if (Save != null) {
                Save(this, e);
            }
        }

    }
}
