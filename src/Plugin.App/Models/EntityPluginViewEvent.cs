/*
 * An immutable struct carries an entity together with a view state, an optional cancel cause, a
 * height and a comment, and NavigateOrderView pushes it through ChangeOrderView.
 */
using Plugin.App.Enums;

namespace Plugin.App.Models
{
    public readonly struct EntityPluginViewEvent<T> where T : class
    {
        public T Entity { get; }

        public OrderViewState State { get; }

        public DeliveryCancelCauseDto CancelCause { get; }

        public double Height { get; }

        public string Comment { get; }

        /// <summary>
        /// The defaults match NavigateOrderView: no cause, zero height and no comment.
        /// </summary>
        public EntityPluginViewEvent(T entity, OrderViewState state, DeliveryCancelCauseDto cancelCause = null, double height = 0, string comment = null)
        {
            Entity = entity;
            State = state;
            CancelCause = cancelCause;
            Height = height;
            Comment = comment;
        }

    }
}
