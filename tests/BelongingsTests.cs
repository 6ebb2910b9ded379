/*
 * Tests the storage, shop and cooking code in two ways. Some tests drive a new game through typed
 * UI commands and poll the screen text; others call the storage, behavior, shop and UI managers
 * directly on the controller built for the test. A purchase on another day is made by moving
 * totalTime on by TIMECELLS_IN_DAY between calls to Own, so the tests can check how entries are
 * split by date. Held sums the count of entries, while the ingredient tests sum quantity.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Storage, eating and drinking, cooking, going out and shopping.
/// </summary>
public class BelongingsTests : GameTest
{
    /// <summary>
    /// Adds up the count of every storage entry of the type, so stacks kept per date are counted
    /// together; a type with no entry gives 0.
    /// </summary>
    private int Held(Item.TYPE type)
    {
        return gc.storage.items.Where(i => i.item.type == type).Sum(i => i.count);
    }

    [Fact]
    public void GoingOutBuysFoodThatIsStoredAndEatenWhenHungry()
    {
        NewGame();
        // The description for destination 2 is opened only to check its label and its motivation
        // requirement; the trip itself goes to destination 1.
        Run("call LifeUI OnGoOutButton\nwait 1\ncall GoOutUI ShowDescription 2");
        Assert.Contains("buttons[1]/label: コンビニに行く", Screen());
        Assert.Contains("textRequired: モチベーションが20以上必要", Screen());
        Run("call GoOutUI SelectDestination 1\nwait 1\ncall TimeUI OnOk");
        // Waits at most 40 half-second steps (20 seconds) and stops as soon as the shop window
        // shows; if it never opens, the next assertion fails.
        for (int i = 0; i < 40 && !Screen().Contains("ShopUI#0"); i++) Run("wait 0.5");
        Assert.Contains("ShopItem02: おにぎり  ￥150  所有なし", Screen());

        Run("call ShopUI OnBuy 2");
        // One onigiri at ￥150 takes the wallet from 5013 to 4863, which is the ￥4,863 the wallet
        // text shows after the shop closes.
        Assert.Equal(5013 - 150, gc.curMoney);
        Assert.Contains("ShopItem02: おにぎり  ￥150  1個所有", Screen());
        Run("call ShopUI OnClose\nwait 6");
        Assert.NotEqual(Behavior.TYPE.CONVENIENCE, gc.curBehavior.type);
        Assert.Contains("textWallet: ￥4,863", Screen());

        Run("call LifeUI OnStorageButton\nwait 1");
        Assert.Contains("ItemButton00/textTitle: おにぎり", Screen());
        Assert.Contains("ItemButton00/textCount: 1", Screen());
        Run("call ItemUI OnClickTab 1\ncall ItemUI ShowDescription 0");
        // The second tab lists tap water, whose count is shown as infinite.
        Assert.Contains("ItemButton00/textCount: ∞", Screen());
        Assert.Contains("textDescTitle: 水道水", Screen());
        Run("call ItemUI OnCancel\nwait 1");
        Assert.DoesNotContain("ItemUI#0", Screen());

        // A high hunger value lets the life scene eat the held onigiri by itself; the loop ends
        // once none is held, after at most 20 seconds, and hunger must then be 70 or less.
        gc.parameterManager.SetValue(Parameter.TYPE.HUNGRY, 95);
        for (int i = 0; i < 40 && Held(Item.TYPE.ONIGIRI) > 0; i++) Run("wait 0.5");
        Assert.Equal(0, Held(Item.TYPE.ONIGIRI));
        Assert.True(gc.parameterManager.GetCurValue(Parameter.TYPE.HUNGRY) <= 70);
        Assert.Empty(Engine.Errors);
    }

    // Bought again a day later, then one eaten as LifeScene does (DeleteStorageItem of the first).
    [Theory]
    [InlineData(Item.TYPE.COLA, 1, "1個所有")]          // MULTIPLE, keeps: one stack
    [InlineData(Item.TYPE.ONIGIRI, 2, "1個所有")]       // MULTIPLE, expires: a stack per date
    [InlineData(Item.TYPE.RICE, 2, "1個所有")]          // INDEPENDENT: an entry each
    [InlineData(Item.TYPE.CITYWATER, 2, "無限に所有")]  // INFINITE: never used up
    public void StorageKeepsItemsByCountKindAndDate(Item.TYPE type, int entries, string afterOneUsed)
    {
        Item item = gc.itemManager.GetItem(type);
        gc.storage.Own(item, 1);
        // Moving on a whole day makes the second purchase carry a later date than the first.
        gc.totalTime += GameController.TIMECELLS_IN_DAY;
        gc.storage.Own(item, 1);
        Assert.Equal(entries, gc.storage.items.Count);

        // The first entry is the one bought on the earlier day.
        gc.storage.DeleteStorageItem(gc.storage.items[0], 1);
        Assert.Equal(afterOneUsed, gc.storage.GetItemCountText(type));
    }

    // Bought on separate days, then more used than the first entry holds, as cooking does.
    [Theory]
    [InlineData(Item.TYPE.RICE, 2, 7, 3)]      // an entry of 5 each: 3 of the second are left
    [InlineData(Item.TYPE.ONIGIRI, 2, 2, 0)]   // a stack a day
    [InlineData(Item.TYPE.FIGURE, 3, 1, 2)]    // one unit an entry
    public void UsingItemsTakesTheAmountAskedAcrossEntries(Item.TYPE type, int entries, int used, int left)
    {
        // After each purchase the clock moves on a day, so each entry is bought on its own date.
        for (int i = 0; i < entries; i++, gc.totalTime += GameController.TIMECELLS_IN_DAY) gc.storage.Own(gc.itemManager.GetItem(type), 1);
        // For RICE, two entries of 5 make 10; using 7 empties the first entry and takes 2 from the
        // second, leaving 3.
        gc.storage.UseStorageItem(type, used);
        Assert.Equal(left, gc.storage.items.Sum(i => i.quantity));
    }

    // An ingredient kept in one stack holds the amount of every pack bought.
    [Fact]
    public void StackedIngredientKeepsTheAmountOfEachPack()
    {
        Item rice = gc.itemManager.GetItem(Item.TYPE.RICE);
        // Rice is forced into one stack, and both purchases fall on the same date because the
        // clock is not moved.
        rice.countType = Item.COUNT_TYPE.MULTIPLE;
        gc.storage.Own(rice, 1);
        gc.storage.Own(rice, 2);
        // Three packs of 5 make 15, and using 12 leaves 3. This holds only if the stack kept the
        // amount of both purchases.
        gc.storage.UseStorageItem(Item.TYPE.RICE, 12);
        Assert.Equal(3, gc.storage.items.Sum(i => i.quantity));
    }

    [Fact]
    public void MakeupNeedsACosmetic()
    {
        Behavior makeup = gc.behaviorManager.GetBehavior(Behavior.TYPE.MAKEUP);
        // The behavior is opened first, so the only condition left to report is the missing
        // cosmetic until a lipstick is owned.
        gc.behaviorManager.OpenBehavior(Behavior.TYPE.MAKEUP);
        Assert.Equal(BehaviorManager.BEHAVIOR_CONDITION.NO_COSMETIC, gc.behaviorManager.IsBehaviorAvailable(makeup));
        gc.storage.Own(gc.itemManager.GetItem(Item.TYPE.LIPSTICK), 1);
        Assert.Equal(BehaviorManager.BEHAVIOR_CONDITION.AVAILABLE, gc.behaviorManager.IsBehaviorAvailable(makeup));
    }

    [Theory]
    [InlineData(149, false)]
    [InlineData(150, true)]
    public void ShopRefusesAPurchaseWithTooLittleMoney(int money, bool bought)
    {
        gc.curMoney = money;
        // The shop is opened directly, without going out, and its result is ignored.
        gc.uiManager.ShowShopUI(gc.shopManager.GetShop(Shop.TYPE.CONVENIENCE), result => { });
        Run("call ShopUI OnBuy 2");
        // The onigiri costs ￥150, so exactly 150 buys it and leaves 0, while 149 is refused and
        // the wallet is unchanged.
        Assert.Equal(bought ? 0 : money, gc.curMoney);
        Assert.Equal(bought ? 1 : 0, Held(Item.TYPE.ONIGIRI));
        Assert.Equal(!bought, Screen().Contains("textMessage: 所持金が足りません"));
    }

    [Fact]
    public void FirstCookingScenarioOpensCooking()
    {
        NewGame();
        gc.curMoney = 20000;
        // curTime and totalTime are moved together by 13 cells so the clock and the running total
        // stay in step.
        gc.curTime += 13;
        gc.totalTime += 13;
        // Other first-time scenarios may come first; each is played through.
        for (int i = 0; i < 60 && !gc.variableManager.GetFlagValueByName("FIrstCookingFinished"); i++)
        {
            Run("wait 0.5");
            PlayScenario();
        }
        Assert.True(gc.behaviorManager.IsBehaviorOpened(Behavior.TYPE.COOKING));
        Assert.Equal(1, gc.cookingLevel);
        Assert.Equal(3, Held(Item.TYPE.PLAINPASTA));
    }

    [Fact]
    public void CookingUsesOneOfEachIngredientAndAddsThreeDishes()
    {
        gc.storage.Own(gc.itemManager.GetItem(Item.TYPE.PASTA), 1);
        gc.storage.Own(gc.itemManager.GetItem(Item.TYPE.CANNEDTUNA), 2);
        // Cooking one tuna pasta takes one unit from the pasta pack, leaving 4, and one of the two
        // cans, and then adds three dishes.
        gc.OnCookingFinished((Dish)gc.itemManager.GetItem(Item.TYPE.TUNAPASTA));
        Assert.Equal(4, gc.storage.GetStorageItem(Item.TYPE.PASTA).quantity);
        Assert.Equal(1, Held(Item.TYPE.CANNEDTUNA));
        Assert.Equal(3, Held(Item.TYPE.TUNAPASTA));
    }

    [Fact]
    public void RecipeWithAMissingIngredientIsNotOffered()
    {
        gc.cookingLevel = 1;
        gc.storage.Own(gc.itemManager.GetItem(Item.TYPE.PASTA), 1);
        int chosen = -1;
        gc.uiManager.ShowRecipeUI(RecipeUI.MODE.COOKING, result => chosen = result);
        // The output of the screen command comes back from Run, so the list is read once after the
        // window has opened.
        string screen = Run("wait 1\nscreen");
        Assert.Contains("RecipeItem00: 素パスタ / 材料: パスタ", screen);
        Assert.DoesNotContain("ツナパスタ", screen);
        Assert.DoesNotContain("RecipeItem01", screen);
        Run("call RecipeUI OnSelect 0\nwait 1");
        // The selection is returned as the dish's item type, cast to int.
        Assert.Equal((int)Item.TYPE.PLAINPASTA, chosen);
    }
}
