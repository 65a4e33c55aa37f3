/*
 * Busy window that centres itself over its owner and starts an endless spinner rotation once
 * loaded, staying open until a caller invokes Close_Box. The constructor only wires the Loaded
 * handler, so positioning and animation run after layout exists, and an animation failure is
 * logged without stopping the window.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Telsavex.Core.Utils;

namespace IPBOX.App.Views.MessageBox
{
    public partial class DisConnectingBox : Window
    {
        public DisConnectingBox(Window? owner = null)
        {
            InitializeComponent();

            ShowInTaskbar = false;
            Owner = owner;

            // Waiting for Loaded lets ActualWidth and ActualHeight hold real sizes for centring
            // and lets the named rotate transform exist before it is animated.
            Loaded += (_, __) =>
            {
                UpdatePosition();
                StartSpinnerAnimation();
            };
        }

        private void UpdatePosition()
        {
            if (Owner == null) return;

            UpdateLayout();

            Left = Owner.Left + (Owner.ActualWidth - ActualWidth) / 2;
            Top = Owner.Top + (Owner.ActualHeight - ActualHeight) / 2;
        }

        public void Close_Box()
        {
            Close();
        }

        private void StartSpinnerAnimation()
        {
            try
            { 
                // Running from 360 down to 0 turns the spinner counterclockwise, one full turn
                // every two seconds, repeating for as long as the window lives.
                DoubleAnimation anim = new DoubleAnimation
                {
                    From = 360,
                    To = 0,
                    Duration = TimeSpan.FromSeconds(2),
                    RepeatBehavior = RepeatBehavior.Forever
                };

                spinnerRotate.BeginAnimation(RotateTransform.AngleProperty, anim);
            }
            catch (Exception e)
            {
                // Only the message is logged and the box still shows, just without spinning.
                Telsavex.Core.Utils.LogManager.Instance.Log(e.Message);
            }
        }
    }
}
