using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Fenrevel.RennoVex.Wpf.Resources.IconSets.Stylized;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
public class Resources
{
   private static ResourceManager? resourceMan;

   private static CultureInfo? resourceCulture;

   internal Resources()
   {
   }

   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public static ResourceManager ResourceManager
   {
      get
      {
         if (resourceMan == null)
            resourceMan = new ResourceManager("Fenrevel.RennoVex.Wpf.Resources.IconSets.Stylized.Resources", typeof(Resources).Assembly);
         return resourceMan;
      }
   }

   [EditorBrowsable(EditorBrowsableState.Advanced)]
   public static CultureInfo? Culture
   {
      get => resourceCulture;
      set => resourceCulture = value;
   }

   public static Bitmap PAD100_CD => (Bitmap)ResourceManager.GetObject(nameof(PAD100_CD), resourceCulture)!;

   public static Bitmap CA_6500 => (Bitmap)ResourceManager.GetObject(nameof(CA_6500), resourceCulture)!;

   public static Bitmap FIB_1000 => (Bitmap)ResourceManager.GetObject(nameof(FIB_1000), resourceCulture)!;

   public static Bitmap IPA_4000 => (Bitmap)ResourceManager.GetObject(nameof(IPA_4000), resourceCulture)!;

   public static Bitmap LED_16 => (Bitmap)ResourceManager.GetObject(nameof(LED_16), resourceCulture)!;

   public static Bitmap PAD100_PHD => (Bitmap)ResourceManager.GetObject(nameof(PAD100_PHD), resourceCulture)!;

   public static Bitmap PAD100_LEDK => (Bitmap)ResourceManager.GetObject(nameof(PAD100_LEDK), resourceCulture)!;

   public static Bitmap MC_1000 => (Bitmap)ResourceManager.GetObject(nameof(MC_1000), resourceCulture)!;

   public static Bitmap AFC_1000 => (Bitmap)ResourceManager.GetObject(nameof(AFC_1000), resourceCulture)!;

   public static Bitmap PAD100_LED => (Bitmap)ResourceManager.GetObject(nameof(PAD100_LED), resourceCulture)!;

   public static Bitmap FCB_1000 => (Bitmap)ResourceManager.GetObject(nameof(FCB_1000), resourceCulture)!;

   public static Bitmap CA_6075 => (Bitmap)ResourceManager.GetObject(nameof(CA_6075), resourceCulture)!;

   public static Bitmap RLY_5 => (Bitmap)ResourceManager.GetObject(nameof(RLY_5), resourceCulture)!;

   public static Bitmap PAD100_SB => (Bitmap)ResourceManager.GetObject(nameof(PAD100_SB), resourceCulture)!;

   public static Bitmap UD_1000 => (Bitmap)ResourceManager.GetObject(nameof(UD_1000), resourceCulture)!;

   public static Bitmap PAD100_PD => (Bitmap)ResourceManager.GetObject(nameof(PAD100_PD), resourceCulture)!;

   public static Bitmap IPA_100 => (Bitmap)ResourceManager.GetObject(nameof(IPA_100), resourceCulture)!;

   public static Bitmap IPA_60 => (Bitmap)ResourceManager.GetObject(nameof(IPA_60), resourceCulture)!;

   public static Bitmap PAD100_HD => (Bitmap)ResourceManager.GetObject(nameof(PAD100_HD), resourceCulture)!;

   public static Bitmap IDC_6 => (Bitmap)ResourceManager.GetObject(nameof(IDC_6), resourceCulture)!;

   public static Bitmap AFC_50 => (Bitmap)ResourceManager.GetObject(nameof(AFC_50), resourceCulture)!;

   public static Bitmap RA_6075 => (Bitmap)ResourceManager.GetObject(nameof(RA_6075), resourceCulture)!;

   public static Bitmap AFC_100 => (Bitmap)ResourceManager.GetObject(nameof(AFC_100), resourceCulture)!;

   public static Bitmap SPG_1000 => (Bitmap)ResourceManager.GetObject(nameof(SPG_1000), resourceCulture)!;

   public static Bitmap DRV_50 => (Bitmap)ResourceManager.GetObject(nameof(DRV_50), resourceCulture)!;

   public static Bitmap PAD100_SLCE => (Bitmap)ResourceManager.GetObject(nameof(PAD100_SLCE), resourceCulture)!;

   public static Bitmap PSN_1000E => (Bitmap)ResourceManager.GetObject(nameof(PSN_1000E), resourceCulture)!;

   public static Bitmap PAD100_ZM => (Bitmap)ResourceManager.GetObject(nameof(PAD100_ZM), resourceCulture)!;

   public static Bitmap PAD100_PSSA_PSDA => (Bitmap)ResourceManager.GetObject(nameof(PAD100_PSSA_PSDA), resourceCulture)!;

   public static Bitmap PAD100_SM => (Bitmap)ResourceManager.GetObject(nameof(PAD100_SM), resourceCulture)!;

   public static Bitmap PFC_4064 => (Bitmap)ResourceManager.GetObject(nameof(PFC_4064), resourceCulture)!;

   public static Bitmap PAD100_RB => (Bitmap)ResourceManager.GetObject(nameof(PAD100_RB), resourceCulture)!;

   public static Bitmap PAD100_TRTI => (Bitmap)ResourceManager.GetObject(nameof(PAD100_TRTI), resourceCulture)!;

   public static Bitmap PFC_6006 => (Bitmap)ResourceManager.GetObject(nameof(PFC_6006), resourceCulture)!;

   public static Bitmap ARC_100 => (Bitmap)ResourceManager.GetObject(nameof(ARC_100), resourceCulture)!;

   public static Bitmap PAD100_OROI => (Bitmap)ResourceManager.GetObject(nameof(PAD100_OROI), resourceCulture)!;

   public static Bitmap PAD100_DIM => (Bitmap)ResourceManager.GetObject(nameof(PAD100_DIM), resourceCulture)!;

   public static Bitmap PAD100_DUCTR => (Bitmap)ResourceManager.GetObject(nameof(PAD100_DUCTR), resourceCulture)!;
}
