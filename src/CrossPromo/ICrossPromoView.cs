namespace CrossPromo {
    /// <summary>
    /// A view of icons: its icons ask whether it is shown and hand their presses on to it.
    /// </summary>
    public interface ICrossPromoView {
        bool IsVisible ();

        void OnIconPress ();
    }
}
