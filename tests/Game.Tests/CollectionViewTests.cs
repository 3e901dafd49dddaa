/*
 * Tests the data-binding helpers. CollectionView filters and sorts an ObservableList and writes
 * each item's position into its Index. BindableObject.SetProperty raises PropertyChanged only when
 * the value changes. RelayCommand works with or without a canExecute check. ObservableList and
 * ObservableDictionary report their changes as NotifyCollectionChangedEventArgs. Each check reads
 * an observable result: Index values, the recorded event names, or the recorded actions.
 */
using System.Collections.Generic;
using Gravity.DataBinding;
using Xunit;

public class CollectionViewTests
{
    /// <summary>
    /// Probe calls BindableObject's SetProperty through a public method, so the test can read its
    /// return value.
    /// </summary>
    class Probe : BindableObject
    {
        int value;
        public bool Set(int v) { return SetProperty(ref value, v, "Value"); }
    }

    static FlagItemModel Flag(string icon, bool selected)
    {
        return new FlagItemModel { IconName = icon, Selected = selected };
    }

    [Fact]
    public void ViewFiltersSortsAndWritesIndexAgainOnRefresh()
    {
        var list = new ObservableList<FlagItemModel>();
        // The list order c, a, b, d differs from the sorted order, so an Index that only followed
        // list position would fail.
        FlagItemModel c = Flag("c", true), a = Flag("a", true), hidden = Flag("b", false), d = Flag("d", true);
        list.Add(c); list.Add(a); list.Add(hidden); list.Add(d);
        ICollectionView view = new CollectionView(list);
        view.Filter = item => ((FlagItemModel)item).Selected;
        view.Sort = (x, y) => string.CompareOrdinal(((FlagItemModel)x).IconName, ((FlagItemModel)y).IconName);

        view.Refresh();
        Assert.Equal(3, view.Count);
        // Visible items are c, a and d. Sorted they are a(0), c(1), d(2), and the filtered-out
        // item gets -1.
        Assert.Equal(new[] { 1, 0, -1, 2 }, new[] { c.Index, a.Index, hidden.Index, d.Index });

        a.IconName = "z";
        hidden.Selected = true;
        view.Refresh();
        Assert.Equal(4, view.Count);
        // Now all four pass the filter. Sorted they are b(0), c(1), d(2), z(3), so a, renamed "z",
        // moves to 3.
        Assert.Equal(new[] { 1, 3, 0, 2 }, new[] { c.Index, a.Index, hidden.Index, d.Index });

        view.Filter = null;
        view.Sort = null;
        view.Refresh();
        // With no filter and no sort, each Index is the item's position in the list.
        Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { c.Index, a.Index, hidden.Index, d.Index });
    }

    [Fact]
    public void SetPropertyRaisesOnlyOnChangeAndRelayCommandDefaultsToExecutable()
    {
        var probe = new Probe();
        var names = new List<string>();
        probe.PropertyChanged += (sender, name) => { Assert.Same(probe, sender); names.Add(name); };
        Assert.True(probe.Set(5));
        // An equal value returns false and raises nothing, so names holds one entry.
        Assert.False(probe.Set(5));
        Assert.Equal(new[] { "Value" }, names);

        int runs = 0;
        // A null canExecute counts as executable. The second command is refused by its predicate.
        ICommand always = new RelayCommand(() => runs++, null);
        ICommand never = new RelayCommand(() => runs++, () => false);
        Assert.True(always.CanExecute());
        Assert.False(never.CanExecute());
        always.Execute();
        Assert.Equal(1, runs);
    }

    [Fact]
    public void CollectionsRaiseTheirActions()
    {
        var events = new List<NotifyCollectionChangedEventArgs>();
        var list = new ObservableList<string>();
        list.CollectionChanged += (sender, arg) => events.Add(arg);
        list.Add("x");
        // Removing an absent item raises nothing, so four calls leave three recorded actions.
        list.Remove("missing");
        list.Remove("x");
        list.Clear();
        Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Reset },
            events.ConvertAll(e => e.Action));
        Assert.Equal("x", events[0].NewItems[0]);
        // A Remove event carries no NewItems.
        Assert.Null(events[1].NewItems);

        var dictionary = new ObservableDictionary<int, string>();
        NotifyCollectionChangedEventArgs added = null;
        dictionary.CollectionChanged += (sender, arg) => added = arg;
        dictionary.Add(7, "seven");
        Assert.Equal(NotifyCollectionChangedAction.Add, added.Action);
        // A dictionary Add carries the key and the value together as one KeyValuePair in NewItems.
        Assert.Equal(new KeyValuePair<int, string>(7, "seven"), (KeyValuePair<int, string>)added.NewItems[0]);
        string value;
        Assert.True(dictionary.TryGetValue(7, out value) && dictionary.ContainsKey(7));
    }
}
