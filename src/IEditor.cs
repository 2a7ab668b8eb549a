/*
 * Host contract: content, visual-mode state, the box to cover, show and hide.
 */
using System.Html;
using jQueryApi;
namespace WelteTix {
    public interface IEditor {
        string Content { get; set; }
        bool IsEditVisible { get; }
        jQueryObject Box { get; }
        void Hide();
        void Show();
    }
}
