/*
 * Per-player chest colour state. The constructor stores the player and its PlayerGraphics, and
 * starts every colour blue.
 */
using UnityEngine;


public class 胸毛资料
{
    public Player 玩家;
    public PlayerGraphics 玩家显示;
    public Color 胸毛颜色;
    public Color 变换颜色;
    public Color 正常胸毛颜色;
    public int 胸毛下标 = 0;
    public 胸毛资料(Player 玩家)
    {
        this.玩家 = 玩家;
        玩家显示 = 玩家.graphicsModule as PlayerGraphics;
        胸毛颜色 = 正常胸毛颜色 = Color.blue;
        变换颜色 = 胸毛颜色;
    }
}
