/*
 * Pixel origins and row spacing that RemixMenu uses to place its widgets.
 */
namespace 发光胸毛猫.code
{
    public class UI
    {
        public static int W_H = 60;
        public static int W_Z = 563;
        public static int A_H = 60;
        public static int A_Z = 560;
        public static int A = 30;
    }
}
