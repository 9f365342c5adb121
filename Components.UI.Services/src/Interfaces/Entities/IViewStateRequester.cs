/*
 * Declares a node in a tree of view-state requesters, with a parent, an element name, children, an
 * assigned view state, and callbacks that bracket initialization.
 */
namespace Components.UI.Services.Interfaces.Entities
{
    public interface IViewStateRequester
    {
        //Entitites
        IViewStateRequester ParentViewStateRequester { get; set; }
        string ViewStateElementName { get; set; }
        IViewStateRequester[] ViewStateRequesterChildren { get; }
        IViewStateElement ViewState { get; set; }

        //CallBacks
        void ViewStateInitializeBegin();
        void ViewStateInitializeEnd();
    }
}
