/*
 * Builds and immediately starts a half-second storyboard that zooms and fades a Viewbox on a
 * Canvas. Showing grows the box from a third of its given size to full size, keeps it centred on
 * the page and fades it from transparent to opaque; hiding plays the same five animations
 * backwards. The running storyboard is kept in sb.
 */
using System;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls;

namespace fenvania
{
    /// <summary>
    /// Class id: popup_animation.cs
    /// </summary>
    class Popup_Animation
    {
        public Storyboard sb;

        public Popup_Animation(Viewbox viewbox, double width, double hight, double pagewidth, double pagehight, Boolean b_show)
        {
            // Only when showing does the box start collapsed at the page centre; these local
            // values are overridden once the animations apply their From values.
            if (b_show)
            {
                viewbox.Width = 0;
                viewbox.Height = 0;
                Canvas.SetLeft(viewbox, pagewidth / 2);
                Canvas.SetTop(viewbox, pagehight / 2);     
            }

            DoubleAnimation animation1 = new DoubleAnimation();
            animation1.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            if (b_show)
            { animation1.From = width / 3; animation1.To = width; }
            else { animation1.From = width; animation1.To = width / 3; }
            // HoldEnd keeps the end values, so a hidden box stays at a third of its size and fully
            // transparent.
            animation1.FillBehavior = FillBehavior.HoldEnd;

            DoubleAnimation animation2 = new DoubleAnimation();
            animation2.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            if (b_show)
            { animation2.From = hight / 3; animation2.To = hight; }
            else { animation2.From = hight; animation2.To = hight / 3; }
            animation2.FillBehavior = FillBehavior.HoldEnd;

            DoubleAnimation animation3 = new DoubleAnimation();
            animation3.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            // Centring example: for a 300-wide page and a 120-wide box, showing moves Left from
            // (300 - 40) / 2 = 130 to (300 - 120) / 2 = 90 while Width grows from 40 to 120.
            if (b_show)
            { animation3.From = (pagewidth - width / 3) / 2; animation3.To = (pagewidth - width) / 2; }
            else { animation3.From = (pagewidth - width) / 2; animation3.To = (pagewidth - width / 3) / 2; }
            animation3.FillBehavior = FillBehavior.HoldEnd;

            DoubleAnimation animation4 = new DoubleAnimation();
            animation4.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            if (b_show)
            { animation4.From = (pagehight - hight / 3) / 2; animation4.To = (pagehight - hight) / 2; }
            else { animation4.From = (pagehight - hight) / 2; animation4.To = (pagehight - hight / 3) / 2; }                
            animation4.FillBehavior = FillBehavior.HoldEnd;

            DoubleAnimation animation5 = new DoubleAnimation();
            animation5.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            if (b_show)
            { animation5.From = 0; animation5.To = 1; }
            else { animation5.From = 1; animation5.To = 0;}
            animation5.FillBehavior = FillBehavior.HoldEnd;

            sb = new Storyboard();
            sb.Children.Add(animation1);
            sb.Children.Add(animation2);
            sb.Children.Add(animation3);
            sb.Children.Add(animation4);
            sb.Children.Add(animation5);

            // Only properties are named here; Begin supplies the viewbox as the target for all
            // five animations.
            Storyboard.SetTargetProperty(animation1, new PropertyPath(Viewbox.WidthProperty));
            Storyboard.SetTargetProperty(animation2, new PropertyPath(Viewbox.HeightProperty));
            Storyboard.SetTargetProperty(animation3, new PropertyPath(Canvas.LeftProperty));
            Storyboard.SetTargetProperty(animation4, new PropertyPath(Canvas.TopProperty));
            Storyboard.SetTargetProperty(animation5, new PropertyPath(Viewbox.OpacityProperty));

            // Passing true makes the storyboard controllable, so sb can later pause, stop or
            // remove it on this viewbox.
            sb.Begin(viewbox, true);
        }
    }
}
