/*
 * Swaps a page into a host control with a 250 ms slide and returns a task that completes when the
 * slide ends, so callers can await the transition.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Telsavex.Core.Animations
{
    public static class PageTransitionHelper
    {
        /// <summary>
        /// 페이지를 host의 Content로 넣고 옆에서 밀어 넣습니다 (isBackward면 왼쪽에서). 애니메이션이 끝나면 완료됩니다.
        /// </summary>
        public static Task SlideTransitionAsync(ContentControl host, UserControl page, bool isBackward)
        {
            var done = new TaskCompletionSource<bool>();
            // The page starts one host width off to the side, right for forward and left for
            // backward; e.g. an 800-wide host going backward starts at X=-800, and X is then
            // animated to 0.
            var slide = new TranslateTransform(isBackward ? -host.ActualWidth : host.ActualWidth, 0);

            page.RenderTransform = slide;
            host.Content = page;

            var animation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(250))
            {
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut }
            };
            // If the host has not been laid out, ActualWidth is 0 and the page appears without
            // moving, but the task still completes after 250 ms.
            animation.Completed += (_, _) => done.TrySetResult(true);
            slide.BeginAnimation(TranslateTransform.XProperty, animation);

            return done.Task;
        }
    }
}
