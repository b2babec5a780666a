/*
 * Declares the mod's Remix settings and builds the one-tab menu that edits them. The constructor
 * binds each Configurable to a config key with a default. Initialize lays out a label and a
 * checkbox for each boolean, plus a tick slider for the damage integer, stepping each row down by
 * UI.A pixels. The warp hooks read these values through Plugin.菜单.
 */
using Menu.Remix.MixedUI;
using UnityEngine;

namespace 发光胸毛猫.code
{
    public class RemixMenu : OptionInterface
    {
        public readonly Configurable<bool> 瞬移矛明显提示;
        public readonly Configurable<bool> 瞬移技能开关;
        public readonly Configurable<bool> 动作系统;
        public readonly Configurable<bool> 负担系统;
        public readonly Configurable<bool> 星星;
        public readonly Configurable<bool> 全猫通用;
        public readonly Configurable<int> 瞬移猫伤害量;

        public RemixMenu()
        {
            // The key string identifies the saved value, so changing a key drops what players have
            // stored under it.
            瞬移矛明显提示 = config.Bind("WarpSlug_EasySeeUI_Bool_Checkbox", true, (ConfigurableInfo)null);
            瞬移技能开关 = config.Bind("WarpSlug_EasySeeUI_Bool_Checkbox02", true, (ConfigurableInfo)null);
            动作系统 = config.Bind("动作系统", true, (ConfigurableInfo)null);
            负担系统 = config.Bind("负担系统", true, (ConfigurableInfo)null);
            星星 = config.Bind("星星", false, (ConfigurableInfo)null);
            全猫通用 = config.Bind("全猫通用", false, (ConfigurableInfo)null);
            // Default 5 on a 0–20 slider; the throw hook maps it through LerpMap(0..19 → 0..2), so
            // 5 gives a damage multiplier of about 0.53.
            瞬移猫伤害量 = config.Bind("WarpSlug_Damage_Float_Checkbox", 5, (ConfigurableInfo)null);
        }

        public override void Initialize()
        {
            OpTab tab = new OpTab(this, "WarpSlug Game Setting");
            Tabs = new OpTab[] { tab };

            // Row 5: x = 60 − 60 = 0, y = 560 − 150 = 410, with the same spacing as the checkboxes
            // below.
            OpSliderTick damageSlider = new OpSliderTick(瞬移猫伤害量, new Vector2(UI.A_H - UI.A * 2, UI.A_Z - UI.A * 5), 300, false)
            {
                max = 20,
                hideLabel = false,
                description = "[Damage/伤害]"
            };

            // Labels sit at y = 563 − 30·n and controls at y = 560 − 30·n for rows n = 1..7, so
            // label text lines up 3 px above its control.
            UIelement[] elements = new UIelement[]
            {
                new OpLabel(UI.W_H - UI.A, UI.W_Z - UI.A, "[Is the teleportation skill enabled/瞬移技能是否开启]", false),
                new OpCheckBox(瞬移技能开关, UI.A_H - UI.A * 2, UI.A_Z - UI.A),
                new OpLabel(UI.W_H - UI.A, UI.W_Z - UI.A * 2, "[Is the action system enabled/动作系统是否开启]", false),
                new OpCheckBox(动作系统, UI.A_H - UI.A * 2, UI.A_Z - UI.A * 2),
                new OpLabel(UI.W_H - UI.A, UI.W_Z - UI.A * 3, "[Is the burden system enabled/负担系统是否开启]", false),
                new OpCheckBox(负担系统, UI.A_H - UI.A * 2, UI.A_Z - UI.A * 3),
                new OpLabel(UI.W_H - UI.A, UI.W_Z - UI.A * 4, "[Show some UI when your spear can warp/提示可以瞬移的矛]", false),
                new OpCheckBox(瞬移矛明显提示, UI.A_H - UI.A * 2, UI.A_Z - UI.A * 4),
                new OpLabel(UI.W_H + UI.A * 8, UI.W_Z - UI.A * 5, "[Damage/伤害]", false),
                damageSlider,
                new OpLabel(UI.W_H - UI.A, UI.W_Z - UI.A * 6, "[tiny spot/星星]", false),
                new OpCheckBox(星星, UI.A_H - UI.A * 2, UI.A_Z - UI.A * 6),
                new OpLabel(UI.W_H - UI.A, UI.W_Z - UI.A * 7, "[Warp skill for all cats/全猫通用]", false),
                new OpCheckBox(全猫通用, UI.A_H - UI.A * 2, UI.A_Z - UI.A * 7),
            };
            // Nothing appears on the tab until the elements are added to it.
            tab.AddItems(elements);
        }
    }
}
