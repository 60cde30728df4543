/*
 * Four tick placements, from none through one of two sides to both, valued 0 to 3.
 */
namespace ScrollControlLibrary{

   public enum TickLocations{
        None,
        BottomLeft,
        TopRight,
        Both
    }
}
