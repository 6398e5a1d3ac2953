/*
 * Holds a single start-up tour flag that defaults to true and is read and written through a plain
 * property with no side effects.
 */
namespace ShuttleEngine.AppOptions
{
    public sealed class StartUpTourDefaults
    {
        private bool _blnshowStartUpTour = true;

        public bool ShowStartUpTour
        {
            get 
            {
                return _blnshowStartUpTour;
            }
            set 
            {
               _blnshowStartUpTour = value;
            }
        }
    }
}
