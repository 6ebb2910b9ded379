/*
 * Base item asset shared by every item kind: type, category, count type and price. The base
 * constructor stamps compoType ITEM, then each subclass constructor sets category. The virtual
 * methods default to no expiration, zero expiration values and empty parameter text, which Food,
 * Drink and the other item subclasses override.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "CreateItem")]
public partial class Item : Component
{
    /// <summary>
    /// NONE is 0, so an item type left at its default reads as NONE; Dish ingredient lists store
    /// these values.
    /// </summary>
    public enum TYPE {
				NONE = 0,
				CUPNOODLE,
				CUPYAKISOBA,
				ONIGIRI,
				KARAAGE,
				FROZENPIZZA,
				POTATOCHIPS,
				CHOCOLATE,
				GUMMY,
				ICECREAM,
				CITYWATER,
				MINERALWATER,
				COLA,
				SODA,
				OOLONGTEA,
				PROTEIN,
				MILK,
				COFFEE,
				ENERGYDRINK,
				RICE,
				CHICKEN,
				PORK,
				BEEF,
				RAWFISH,
				EGG,
				TOFU,
				CABBAGE,
				LETTUCE,
				CARROT,
				CUCUMBER,
				LEEK,
				ONION,
				POTATO,
				CURRYROUX,
				RAWNOODLE,
				SOUPSTOCK,
				CANNEDTUNA,
				PASTA,
				MISO,
				VINEGAR,
				SAUCE,
				KETCHUP,
				MEAT,
				COOKEDRICE,
				PLAINPASTA,
				TUNAPASTA,
				MISOSOUP,
				FRIEDRICE,
				YAKISOBA,
				CURRY,
				SALAD,
				OMURICE,
				STEWEDBEEF,
				NIKUJAGA,
				ROLLEDCABBAGE,
				HAMBURGER,
				CHIRASHIZUSHI,
				MASSAGER,
				ROTOR,
				VIBRATOR,
				WOMANIZER,
				DILDO,
				FOUNDATION,
				EYESHADOW,
				EYEBROWPENCIL,
				BLUSHER,
				LIPSTICK,
				SHORTS,
				BRASSIERE,
				SHORTSOCKS,
				CREWSOCKS,
				HIGHSOCKS,
				KNEESOCKS,
				TIGHTS,
				STOCKING,
				PLANETSHIRT,
				CHARACTERTSHIRT,
				SWEATSHIRT,
				CHARASWEAT,
				JERSEYSHIRT,
				HOODIE,
				BLOUSE,
				SHORTPANTS,
				HALFPANTS,
				JERSEYPANTS,
				STRAIGHTDENIM,
				SKINNYDENIM,
				MINISKIRT,
				LONGSKIRT,
				FLAREDSKIRT,
				TIGHTSKIRT,
				KNITTEDHAT,
				CAP,
				SANDALS,
				SNEAKERS,
				BALLETSHOES,
				PUMPS,
				BOOTS,
				ACRYLICSTAND,
				TRADINGCARD,
				BODYPILLOW,
				FIGURE
	}

	/// <summary>
	/// FOOD is 0 and the base constructor does not set category, so a plain Item stays FOOD; NONE
	/// sits at -1.
	/// </summary>
	public enum CATEGORY {
        FOOD = 0,
        DRINK,
        INGREDIENT,
        DISH,
        SEX_TOY,
        COSMETIC,
        CLOTHING,
        ANIME_GOODS,
        NONE = -1,
    }

    public enum COUNT_TYPE {
        INDEPENDENT, // 個別
        MULTIPLE, // 複数
        INFINITE, // 無限
    };

    public CATEGORY category;    // カテゴリ
    public TYPE type;
    public COUNT_TYPE countType;
    public int price;   // 値段

    public Item() {
        compoType = COMPONENT_TYPE.ITEM;
    }

    /// <summary>
    /// Food and Drink override these three to expose their own expiration fields.
    /// </summary>
    public virtual bool HasExpiration() {
        return false;
    }


    public virtual int GetExpirationNormal() {
        return 0;
    }

    public virtual int GetExpirationCold() {
        return 0;
    }
    public virtual string ParameterControlText() {
        return "";
    }
}
