// Stand-in for the Transitionals library (not served by any registry), written from its callers in
// 001: TransitionElement shows its Content at once; the transitions are plain classes that only
// name the animation the real library would play when the content is replaced.
using System.Windows.Controls;

namespace Transitionals
{
    /// <summary>
    /// Base of the transitions a TransitionElement can be given.
    /// </summary>
    public abstract class Transition
    {
    }
}

namespace Transitionals.Transitions
{
    public class HorizontalWipeTransition : Transition
    {
    }

    public class DiagonalWipeTransition : Transition
    {
    }

    public class StarTransition : Transition
    {
    }
}

namespace Transitionals.Controls
{
    /// <summary>
    /// Shows its Content; a new Content replaces the old one without animation.
    /// </summary>
    public class TransitionElement : ContentControl
    {
        public Transition Transition { get; set; }
    }
}
