/*
 * Exposes a fixed list of two ActiveView entries for binding: the first shows only the toe-in view
 * and the second only the alignment view.
 */
using DalbeTix.Models;
using System.Collections.ObjectModel;

namespace DalbeTix.ViewModels
{
    public class AlignmentBaseViewModel : BaseViewModel
    {
        public ObservableCollection<ActiveView> Views { get => _Views; }

        private ObservableCollection<ActiveView> _Views = new();

        public AlignmentBaseViewModel() 
        {
            _Views.Add(new ActiveView { IsVisibleAlignmentView = false, IsVisibleToeInView = true});
            _Views.Add(new ActiveView { IsVisibleAlignmentView = true, IsVisibleToeInView = false });
        }
    }
}
