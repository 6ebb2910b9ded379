/*
 * Holds the behavior definitions, tracks which behavior types are opened, and chooses what the
 * character does when no schedule applies. Start seeds the open flags from each behavior's and
 * sub-item's openedInitial, indexed by enum value, and OpenBehavior later sets flags and opens the
 * linked cooking level or destinations. Lookups search the top-level array and one level of
 * sub-items. IsBehaviorAvailable checks the opened flag, infrastructure, a required parameter and
 * storage stock in that order, and GetBehaviorWithoutSchedule walks parameter thresholds in
 * priority order through it, falling back to SLEEPING. Parameter ratios, storage, skills and
 * infrastructure are read from the GameController singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class BehaviorManager : MonoBehaviour
{
    /// <summary>
    /// Result of IsBehaviorAvailable, either AVAILABLE or the first check that failed;
    /// ShowConditionMessage turns each failure into a message.
    /// </summary>
    public enum BEHAVIOR_CONDITION {
        AVAILABLE,
        NOT_ENOUGH_MOTIVATION,
        NO_WATER,
        NO_ELECTRIC,
        NO_GAS,
        NO_INTERNET,
        NO_FOOD,
        NO_DRINK,
        NO_ANIME_GOODS,
        NO_COSMETIC,
        NOT_AVAILABLE
    }

    /// <summary>
    /// The nine stress and boredom relief behaviors. GetBehaviorListWithoutSchedule repeats the
    /// previous one if it is in this list and otherwise picks one at random, and the numbered
    /// switch in GetBehaviorWithoutSchedule lists the same nine.
    /// </summary>
    private readonly Behavior.TYPE[] behaviorsForStress = { Behavior.TYPE.EROGAME, Behavior.TYPE.GAME_BL, Behavior.TYPE.GAME_OLFPS, Behavior.TYPE.GAME_MMORPG, Behavior.TYPE.GAME_SOCIAL, Behavior.TYPE.ANIME, Behavior.TYPE.MANGA, Behavior.TYPE.VIDEO, Behavior.TYPE.WATCHSNS };

    /// <summary>
    /// Top-level definitions; some carry subItems, which the lookups search one level deep.
    /// </summary>
    public Behavior[] behaviors;
    /// <summary>
    /// categorieNames and categoryIcons are indexed by the integer value of Behavior.CATEGORY.
    /// </summary>
    public string[] categorieNames;
    public Sprite[] categoryIcons;
    /// <summary>
    /// Open flags indexed by the integer value of Behavior.TYPE, shared by top-level behaviors and
    /// sub-items.
    /// </summary>
    public bool[] behaviorOpened;

    // Start is called before the first frame update
    // (public: a new game calls it again to close what the last game opened)
    public void Start()
    {
        // The size is fixed at 44, so every Behavior.TYPE stored here must have an integer value
        // from 0 to 43. A fresh array also clears every flag OpenBehavior set earlier, leaving
        // only the openedInitial values.
        behaviorOpened = new bool[44];
        for (int i = 0; i < behaviors.Length; ++i)
        {
            Behavior behavior = behaviors[i];
            behaviorOpened[(int)behavior.type] = behavior.openedInitial;

            // A sub-item's flag comes from its own openedInitial, not from its parent's.
            if (behavior.subItems.Length > 0)
            {
                foreach (var subItem in behavior.subItems)
                {
                    behaviorOpened[(int)subItem.type] = subItem.openedInitial;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Linear search in array order: each top-level behavior is compared before its sub-items and
    /// the first match wins. Sub-items of sub-items are not searched, and an unknown type gives
    /// null.
    /// </summary>
    public Behavior GetBehavior(Behavior.TYPE type)
    {
        foreach (var item in behaviors)
        {
            if (item.type == type)
            {
                return item;
            }
            if (item.subItems.Length > 0)
            {
                foreach (var subItem in item.subItems)
                {
                    if (subItem.type == type)
                    {
                        return subItem;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same search order as GetBehavior but matches on the ID string with an ordinal
    /// Equals, returning null when nothing matches.
    /// </summary>
    public Behavior GetBehaviorByID(string ID)
    {
        foreach (var item in behaviors)
        {
            if (item.ID.Equals(ID))
            {
                return item;
            }
            if (item.subItems.Length > 0)
            {
                foreach (var subItem in item.subItems)
                {
                    if (subItem.ID.Equals(ID))
                    {
                        return subItem;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only the parent's open flag is checked. With withSubItems set, a parent that has sub-items
    /// is replaced by all of them whatever their own flags; otherwise the parent itself is added.
    /// Example: an opened parent with three sub-items yields three entries with withSubItems and
    /// one without.
    /// </summary>
    public Behavior[] GetBehaviorsByCategory(Behavior.CATEGORY category, bool withSubItems = false, bool includeClosed = false)
    {
        // This local list hides the field, so the loop reads this.behaviors.
        List<Behavior> behaviors = new List<Behavior>();
        foreach (var item in this.behaviors)
        {
            if (item.category == category)
            {
                if (includeClosed || IsBehaviorOpened(item.type))
                {
                    if (item.subItems.Length > 0 && withSubItems == true)
                    {
                        foreach (var subItem in item.subItems)
                        {
                            behaviors.Add(subItem);
                        }
                    }
                    else
                    {
                        behaviors.Add(item);
                    }
                }
            }
        }

        return behaviors.ToArray();
    }

    public string GetCategoryName(Behavior.CATEGORY category)
    {
        int nCategory = (int)category;
        // A category past the end of the names array gives an empty string instead of an index
        // error; GetCategorySprite below has no such check.
        if (nCategory >= categorieNames.Length) return "";
        return categorieNames[nCategory];
    }

    public Sprite GetCategorySprite(Behavior.CATEGORY category)
    {
        return categoryIcons[(int)category];
    }

    public void UpdateByTime()
    {
    }

    public void OpenBehavior(Behavior.TYPE type)
    {
        // The flag is set before the linked effects, and setting it again does no harm.
        behaviorOpened[(int)type] = true;

        // 他の機能と連動して開放
        switch (type)
        {
            case Behavior.TYPE.COOKING:
                // The cooking level is only raised to 1 and never lowered, so a higher level
                // already reached is kept.
                if (SingletonMonoBehaviour<GameController>.Instance.cookingLevel < 1)
                {
                    SingletonMonoBehaviour<GameController>.Instance.cookingLevel = 1;
                }
                break;
            case Behavior.TYPE.SUPERMARKET:
                // Opening each of these three shopping behaviors also opens the matching
                // destination.
                SingletonMonoBehaviour<GameController>.Instance.destinationManager.OpenDestination(Destination.TYPE.SUPERMARKET);
                break;
            case Behavior.TYPE.RESTAURANT:
                SingletonMonoBehaviour<GameController>.Instance.destinationManager.OpenDestination(Destination.TYPE.RESTAURANT);
                break;
            case Behavior.TYPE.ANIMESHOP:
                SingletonMonoBehaviour<GameController>.Instance.destinationManager.OpenDestination(Destination.TYPE.ANIMESHOP);
                break;
        }
    }

    public bool IsBehaviorOpened(Behavior.TYPE type)
    {
        // Out-of-range values, including negative ones, read as closed rather than throwing.
        if ((int)type < 0 || (int)type >= behaviorOpened.Length) return false;
        return behaviorOpened[(int)type];
    }

    public string GetBehaviorDescription(Behavior.TYPE type)
    {
        // Eating and drinking get fixed text because their effect depends on the item consumed, so
        // their parameterControls are not described.
        if (type == Behavior.TYPE.EATING)
        {
            return "食物の種類に応じてパラメーターが変化";
        }
        else if (type == Behavior.TYPE.DRINKING)
        {
            return "飲物の種類に応じてパラメーターが変化";
        }

        Behavior behavior = GetBehavior(type);
        // An unknown type gives an empty description.
        if (behavior == null)
        {
            return "";
        }

        string desc = SingletonMonoBehaviour<GameController>.Instance.parameterManager.GetParameterControlDescription(behavior.parameterControls);
        if (type == Behavior.TYPE.MASTURBATION)
        {
            desc += "\n※道具によるパラメーター調整あり";
        }
        return desc;
    }

    public bool IsBehaviorAffectParameter(Behavior.TYPE type, Parameter.TYPE paramType)
    {
        // Expects a type that GetBehavior can find, and returns true on the first control whose
        // paramType matches.
        foreach (var paramControl in GetBehavior(type).parameterControls)
        {
            if (paramControl.paramType == paramType) return true;
        }
        return false;
    }

    /// <summary>
    /// Builds a list of candidates rather than one choice: the checks below append entries in
    /// order, and SLEEPING always comes last. The same type can appear twice, for example DRINKING
    /// from thirst and again from a minus-value THIRST parameter. Apart from the cleaning checks,
    /// availability is not tested here.
    /// </summary>
    public Behavior[] GetBehaviorListWithoutSchedule()
    {
        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        ParameterManager parameterManager = gameController.parameterManager;

        // NONE when there is no previous behavior, which skips the repeat preference in the stress
        // check.
        Behavior.TYPE prevBehaviorType;
        if (gameController.prevBehavior != null)
        {
            prevBehaviorType = gameController.prevBehavior.type;
        }
        else
        {
            prevBehaviorType = Behavior.TYPE.NONE;
        }

        List<Behavior> behaviors = new List<Behavior>();
        // Ratios are fractions of each parameter's range, so 0.7 means at least 70 percent.
        if (parameterManager.GetCurValueRatio(Parameter.TYPE.DEFECATE) >= 0.7f)
        {
            behaviors.Add(GetBehavior(Behavior.TYPE.TOILET));
        }
        if (parameterManager.GetCurValueRatio(Parameter.TYPE.THIRST) >= 0.7f)
        {
            behaviors.Add(GetBehavior(Behavior.TYPE.DRINKING));
        }
        if (parameterManager.GetCurValueRatio(Parameter.TYPE.HUNGRY) >= 0.7f)
        {
            behaviors.Add(GetBehavior(Behavior.TYPE.EATING));
        }
        // CANDIDLY raises the desire threshold from 0.6 to 0.9, so at a ratio of 0.75 MASTURBATION
        // is listed only without that ability.
        if (gameController.skillManager.IsAbilityOpened(Ability.TYPE.CANDIDLY))
        {
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.DESIRE) >= 0.9f)
            {
                behaviors.Add(GetBehavior(Behavior.TYPE.MASTURBATION));
            }
        }
        else
        {
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.DESIRE) >= 0.6f)
            {
                behaviors.Add(GetBehavior(Behavior.TYPE.MASTURBATION));
            }
        }

        // GROOMMASTER by itself enables the styling and hygiene suggestions.
        if (gameController.skillManager.IsAbilityOpened(Ability.TYPE.GROOMMASTER))
        {
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.HAIR_MESS) >= 0.7f)
            {
                behaviors.Add(GetBehavior(Behavior.TYPE.STYLING));
            }

            // A hygiene behavior is added only when cleanliness is at or below 30 percent and the
            // schedule offers no chance of getting clean, checked with the current total time and
            // an argument of 2.
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.CLEAN) <= 0.3f &&
                gameController.scheduleManager.IsThereChanceOfGettingClean(gameController.totalTime, 2) == false)
            {
                // Integer Range excludes the upper bound, so nRand is 0 to 3 and exactly one of
                // the four hygiene behaviors is added.
                int nRand = UnityEngine.Random.Range(0, 4);
                switch (nRand)
                {
                    case 0:
                        Debug.Log("Shower Added");
                        behaviors.Add(GetBehavior(Behavior.TYPE.SHOWER));
                        break;
                    case 1: behaviors.Add(GetBehavior(Behavior.TYPE.BATHING)); break;
                    case 2: behaviors.Add(GetBehavior(Behavior.TYPE.BRUSHTEETH)); break;
                    case 3: behaviors.Add(GetBehavior(Behavior.TYPE.CLEANSING)); break;
                }
            }
        }

        // Cleaning suggestions need the CLEANING skill or the NEATHABITS ability, plus overall
        // room mess of at least 70 percent. Each area is then added only if its own mess is also
        // at least 70 percent and GameController reports it available.
        if ((gameController.skillManager.IsSkillOpened(Skill.TYPE.CLEANING) ||
            gameController.skillManager.IsAbilityOpened(Ability.TYPE.NEATHABITS)) &&
            parameterManager.GetCurValueRatio(Parameter.TYPE.ROOM_MESS) >= 0.7f)
        {
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.LIVING_MESS) >= 0.7f &&
                gameController.IsBehaviorAvailable(Behavior.TYPE.CLEANROOM))
            {
                behaviors.Add(GetBehavior(Behavior.TYPE.CLEANROOM));
            }
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.KITCHEN_MESS) >= 0.7f &&
                gameController.IsBehaviorAvailable(Behavior.TYPE.DISHWASH))
            {
                behaviors.Add(GetBehavior(Behavior.TYPE.DISHWASH));
            }
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.BATH_MESS) >= 0.7f &&
                gameController.IsBehaviorAvailable(Behavior.TYPE.CLEANBATH))
            {
                behaviors.Add(GetBehavior(Behavior.TYPE.CLEANBATH));
            }
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.TOILET_MESS) >= 0.7f &&
                gameController.IsBehaviorAvailable(Behavior.TYPE.CLEANTOILET))
            {
                behaviors.Add(GetBehavior(Behavior.TYPE.CLEANTOILET));
            }
        }

        // Stress or boredom at 30 percent or more adds exactly one relief behavior.
        if (parameterManager.GetCurValueRatio(Parameter.TYPE.STRESS) >= 0.3f ||
            parameterManager.GetCurValueRatio(Parameter.TYPE.BOREDOM) >= 0.3f)
        {
            bool addedToBehavior = false;
            // Continuing the previous relief behavior comes first; for example, if prevBehavior
            // was MANGA, MANGA is added and no random pick is made.
            if (prevBehaviorType != Behavior.TYPE.NONE)
            {
                foreach (var type in behaviorsForStress)
                {
                    if (prevBehaviorType == type)
                    {
                        behaviors.Add(GetBehavior(type));
                        addedToBehavior = true;
                        break;
                    }
                }
            }
            if (addedToBehavior == false)
            {
                // Gives an index from 0 to 8 over the nine entries.
                int nRand = UnityEngine.Random.Range(0, behaviorsForStress.Length);
                Behavior.TYPE type = behaviorsForStress[nRand];
                behaviors.Add(GetBehavior(type));
            }
        }

        // At half motivation or more, each parameter returned by GetParameterWithMinusValue that
        // maps to a behavior adds that behavior, possibly repeating one added above.
        if (gameController.parameterManager.GetCurValueRatio(Parameter.TYPE.MOTIVATION) >= 0.5)
        {
            Parameter[] parameters = gameController.parameterManager.GetParameterWithMinusValue();
            if (parameters != null && parameters.Length > 0)
            {
                // 属性値ごとに行動がある場合追加
                foreach (var parameter in parameters)
                {
                    Behavior.TYPE type = GetBehaviorForParameter(parameter);
                    if (type != Behavior.TYPE.NONE)
                    {
                        if (type == Behavior.TYPE.SHOWER)
                            Debug.Log("Shower");
                        behaviors.Add(GetBehavior(type));
                    }
                }
            }
        }

        // Because SLEEPING closes every list, the result is never empty.
        behaviors.Add(GetBehavior(Behavior.TYPE.SLEEPING));

        return behaviors.ToArray();
    }

    /// <summary>
    /// Chooses one behavior in a fixed priority order: DEFECATE 0.5, THIRST 0.7, HUNGRY 0.7, DESIRE
    /// 0.5, stress or boredom 0.3, room mess 0.9, minus-value parameters, then SLEEPING. The first
    /// available candidate is returned with its item. The first candidate that the condition check
    /// rejects is reported through behaviorCanceled and cancelReason, even when a later one
    /// succeeds. Example: DEFECATE at 0.6 with no water and THIRST at 0.8 with drinks in stock
    /// gives DRINKING, with behaviorCanceled TOILET and cancelReason NO_WATER.
    /// </summary>
    public Behavior.TYPE GetBehaviorWithoutSchedule(out StorageItem item, out Behavior.TYPE behaviorCanceled, out BEHAVIOR_CONDITION cancelReason)
    {
        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        ParameterManager parameterManager = gameController.parameterManager;

        BEHAVIOR_CONDITION behaviorCondition;
        // Only the first failure is kept; later failures leave behaviorCanceled and cancelReason
        // unchanged.
        bool behaviorCanceledRecorded = false;
        behaviorCanceled = Behavior.TYPE.NONE;
        cancelReason = BEHAVIOR_CONDITION.AVAILABLE;

        if (parameterManager.GetCurValueRatio(Parameter.TYPE.DEFECATE) >= 0.5f)
        {
            behaviorCondition = IsBehaviorAvailable(GetBehavior(Behavior.TYPE.TOILET));
            if (behaviorCondition == BEHAVIOR_CONDITION.AVAILABLE)
            {
                item = null;
                return Behavior.TYPE.TOILET;
            }
            if (!behaviorCanceledRecorded)
            {
                behaviorCanceledRecorded = true;
                behaviorCanceled = Behavior.TYPE.TOILET;
                cancelReason = behaviorCondition;
            }
        }
        if (parameterManager.GetCurValueRatio(Parameter.TYPE.THIRST) >= 0.7f)
        {
            behaviorCondition = IsBehaviorAvailable(GetBehavior(Behavior.TYPE.DRINKING));
            if (behaviorCondition == BEHAVIOR_CONDITION.AVAILABLE)
            {
                item = gameController.storage.GetRandomDrink();
                return Behavior.TYPE.DRINKING;
            }
            if (!behaviorCanceledRecorded)
            {
                behaviorCanceledRecorded = true;
                behaviorCanceled = Behavior.TYPE.DRINKING;
                cancelReason = behaviorCondition;
            }
        }
        if (parameterManager.GetCurValueRatio(Parameter.TYPE.HUNGRY) >= 0.7f)
        {
            behaviorCondition = IsBehaviorAvailable(GetBehavior(Behavior.TYPE.EATING));
            if (behaviorCondition == BEHAVIOR_CONDITION.AVAILABLE)
            {
                // Cooked dishes come first, and raw food is used only when no dish is picked.
                item = gameController.storage.GetRandomItemOfCategory(Item.CATEGORY.DISH);
                if (item == null)
                {
                    item = gameController.storage.GetRandomItemOfCategory(Item.CATEGORY.FOOD);
                }
                return Behavior.TYPE.EATING;
            }
            if (!behaviorCanceledRecorded)
            {
                behaviorCanceledRecorded = true;
                behaviorCanceled = Behavior.TYPE.EATING;
                cancelReason = behaviorCondition;
            }
        }
        if (parameterManager.GetCurValueRatio(Parameter.TYPE.DESIRE) >= 0.5f)
        {
            behaviorCondition = IsBehaviorAvailable(GetBehavior(Behavior.TYPE.MASTURBATION));
            if (behaviorCondition == BEHAVIOR_CONDITION.AVAILABLE)
            {
                item = null;
                return Behavior.TYPE.MASTURBATION;
            }
            if (!behaviorCanceledRecorded)
            {
                behaviorCanceledRecorded = true;
                behaviorCanceled = Behavior.TYPE.MASTURBATION;
                cancelReason = behaviorCondition;
            }
        }
        if (parameterManager.GetCurValueRatio(Parameter.TYPE.STRESS) >= 0.3f ||
            parameterManager.GetCurValueRatio(Parameter.TYPE.BOREDOM) >= 0.3f)
        {
            // item is cleared before the loop because the relief behaviors use no storage item.
            item = null;
            // Each of the 9 shuffled slots is tried. Any number outside 1..9 is ignored by the
            // default branch.
            int[] behaviorNumbers = Utility.RandomNumbersInRange(1, 9);
            for(int i=0; i<9; ++i)
            {
                int nRand = behaviorNumbers[i];
                Behavior.TYPE type;
                switch (nRand)
                {
                    case 1: type = Behavior.TYPE.EROGAME; break;
                    case 2: type = Behavior.TYPE.GAME_BL; break;
                    case 3: type = Behavior.TYPE.GAME_OLFPS; break;
                    case 4: type = Behavior.TYPE.GAME_MMORPG; break;
                    case 5: type = Behavior.TYPE.GAME_SOCIAL; break;
                    case 6: type = Behavior.TYPE.ANIME; break;
                    case 7: type = Behavior.TYPE.MANGA; break;
                    case 8: type = Behavior.TYPE.VIDEO; break;
                    case 9: type = Behavior.TYPE.WATCHSNS; break;
                    default: continue;
                }
                behaviorCondition = IsBehaviorAvailable(GetBehavior(type));
                if (behaviorCondition == BEHAVIOR_CONDITION.AVAILABLE)
                {
                    return type;
                }
                // A failing slot is recorded only if nothing failed earlier, and then the loop
                // moves on to the next slot.
                if (!behaviorCanceledRecorded)
                {
                    behaviorCanceledRecorded = true;
                    behaviorCanceled = type;
                    cancelReason = behaviorCondition;
                }
            }
        }

        // Cleaning is forced only at 90 percent room mess and 80 percent in an area, stricter than
        // the 70 percent used for the candidate list. Areas are tried in the order LIVING,
        // KITCHEN, BATH, TOILET, and a failure here is never recorded as canceled.
        if (gameController.parameterManager.GetCurValueRatio(Parameter.TYPE.ROOM_MESS) >= 0.9f)
        {
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.LIVING_MESS) >= 0.8f &&
                gameController.IsBehaviorAvailable(Behavior.TYPE.CLEANROOM))
            {
                item = null;
                return Behavior.TYPE.CLEANROOM;
            }
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.KITCHEN_MESS) >= 0.8f &&
                gameController.IsBehaviorAvailable(Behavior.TYPE.DISHWASH))
            {
                item = null;
                return Behavior.TYPE.DISHWASH;
            }
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.BATH_MESS) >= 0.8f &&
                gameController.IsBehaviorAvailable(Behavior.TYPE.CLEANBATH))
            {
                item = null;
                return Behavior.TYPE.CLEANBATH;
            }
            if (parameterManager.GetCurValueRatio(Parameter.TYPE.TOILET_MESS) >= 0.8f &&
                gameController.IsBehaviorAvailable(Behavior.TYPE.CLEANTOILET))
            {
                item = null;
                return Behavior.TYPE.CLEANTOILET;
            }
        }

        // The overload with an out item also requires that an item can actually be picked for
        // eating and drinking. Failures here are not recorded either.
        Parameter[] parameters = gameController.parameterManager.GetParameterWithMinusValue();
        if (parameters != null && parameters.Length > 0)
        {
            // 属性値ごとに行動がある場合追加
            foreach (var parameter in parameters)
            {
                Behavior.TYPE type = GetBehaviorForParameter(parameter);
                if (type != Behavior.TYPE.NONE && IsBehaviorAvailable(type, out item))
                {
                    if (type == Behavior.TYPE.SHOWER)
                        Debug.Log("shower");
                    return type;
                }
            }
        }

        // SLEEPING is the fallback with no item, so the method always returns some behavior.
        item = null;
        return Behavior.TYPE.SLEEPING;
    }

    /// <summary>
    /// Maps the four item-consuming behaviors to the storage category they draw from; every other
    /// type gets NONE.
    /// </summary>
    public static Item.CATEGORY GetStorageItemNeededByBehavior(Behavior behavior)
    {
        switch (behavior.type)
        {
            case Behavior.TYPE.EATING: return Item.CATEGORY.FOOD;
            case Behavior.TYPE.DRINKING: return Item.CATEGORY.DRINK;
            case Behavior.TYPE.ANIMEGOODS: return Item.CATEGORY.ANIME_GOODS;
            case Behavior.TYPE.MAKEUP: return Item.CATEGORY.COSMETIC;
            default: return Item.CATEGORY.NONE;
        }
    }

    /// <summary>
    /// Builds the requirement text from the parameter's display name and the required value; a null
    /// input gives an empty string.
    /// </summary>
    public static string RequiredParameterTextByCategory(RequiredParameterValue requiredParameterValue)
    {
        if (requiredParameterValue == null) return "";

        Parameter parameter = SingletonMonoBehaviour<GameController>.Instance.parameterManager.GetParameter(requiredParameterValue.paramType);
        return string.Format("{0}が{1}以上必要", parameter.name, requiredParameterValue.value);
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned: the opened flag, each
    /// required infrastructure in array order, the required parameter, and then storage stock.
    /// </summary>
    public BEHAVIOR_CONDITION IsBehaviorAvailable(Behavior behavior)
    {
        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        ParameterManager parameterManager = gameController.parameterManager;

        if (!IsBehaviorOpened(behavior.type))
        {
            return BEHAVIOR_CONDITION.NOT_AVAILABLE;
        }

        if (behavior.requiredInfra != null && behavior.requiredInfra.Length > 0)
        {
            foreach(var infraType in behavior.requiredInfra)
            {
                // An infra type that is not listed in the switch returns nothing, and the loop
                // goes on to the next one.
                if (!gameController.IsInfraAvailable(infraType))
                {
                    switch (infraType)
                    {
                        case Infra.TYPE.ELECTRICAL: return BEHAVIOR_CONDITION.NO_ELECTRIC;
                        case Infra.TYPE.GAS: return BEHAVIOR_CONDITION.NO_GAS;
                        case Infra.TYPE.INTERNET: return BEHAVIOR_CONDITION.NO_INTERNET;
                        case Infra.TYPE.WATER_SUPPLY: return BEHAVIOR_CONDITION.NO_WATER;
                    }
                }
            }
        }
        RequiredParameterValue requiredParameterValue = behavior.GetRequiredParameter();
        if (requiredParameterValue != null)
        {
            // The value is a percentage: at a ratio of 0.45 the left side is 45, so a requirement
            // of 50 gives NOT_ENOUGH_MOTIVATION.
            if (parameterManager.GetCurValueRatio(requiredParameterValue.paramType) * 100 < requiredParameterValue.value)
            {
                return BEHAVIOR_CONDITION.NOT_ENOUGH_MOTIVATION;
            }
        }

        switch (behavior.type)
        {
            case Behavior.TYPE.EATING:
                // Eating fails only when both FOOD and DISH are empty.
                if (gameController.storage.GetItemCountForCategory(Item.CATEGORY.FOOD) <= 0 &&
                    gameController.storage.GetItemCountForCategory(Item.CATEGORY.DISH) <= 0)
                {
                    return BEHAVIOR_CONDITION.NO_FOOD;
                }
                break;
            case Behavior.TYPE.DRINKING:
                if (gameController.storage.GetItemCountForCategory(Item.CATEGORY.DRINK) <= 0)
                {
                    return BEHAVIOR_CONDITION.NO_DRINK;
                }
                break;
            case Behavior.TYPE.ANIMEGOODS:
                if (gameController.storage.GetItemCountForCategory(Item.CATEGORY.ANIME_GOODS) <= 0)
                {
                    return BEHAVIOR_CONDITION.NO_ANIME_GOODS;
                }
                break;
            case Behavior.TYPE.MAKEUP:
                if (gameController.storage.GetItemCountForCategory(Item.CATEGORY.COSMETIC) <= 0)
                {
                    return BEHAVIOR_CONDITION.NO_COSMETIC;
                }
                break;
        }

        return BEHAVIOR_CONDITION.AVAILABLE;
    }

    /// <summary>
    /// Each failure opens a message window and passes the callback along. AVAILABLE, the only value
    /// not listed, calls the callback at once, so the caller continues either way.
    /// </summary>
    public void ShowConditionMessage(BEHAVIOR_CONDITION condition, GeneralCallback callback)
    {
        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;
        switch (condition)
        {
            case BEHAVIOR_CONDITION.NOT_ENOUGH_MOTIVATION:
                gameController.uiManager.ShowMessageWindow("やる気が足りません！", callback);
                break;
            case BEHAVIOR_CONDITION.NO_WATER:
                gameController.uiManager.ShowMessageWindow("水道が必要です", callback);
                break;
            case BEHAVIOR_CONDITION.NO_ELECTRIC:
                gameController.uiManager.ShowMessageWindow("電気が必要です", callback);
                break;
            case BEHAVIOR_CONDITION.NO_GAS:
                gameController.uiManager.ShowMessageWindow("ガスが必要です", callback);
                break;
            case BEHAVIOR_CONDITION.NO_INTERNET:
                gameController.uiManager.ShowMessageWindow("インターネット接続が必要です", callback);
                break;
            case BEHAVIOR_CONDITION.NO_FOOD:
                gameController.uiManager.ShowMessageWindow("食べ物がありません", callback);
                break;
            case BEHAVIOR_CONDITION.NO_DRINK:
                gameController.uiManager.ShowMessageWindow("飲み物がありません", callback);
                break;
            case BEHAVIOR_CONDITION.NO_ANIME_GOODS:
                gameController.uiManager.ShowMessageWindow("アニメグッズがありません", callback);
                break;
            case BEHAVIOR_CONDITION.NO_COSMETIC:
                gameController.uiManager.ShowMessageWindow("化粧品がありません", callback);
                break;
            case BEHAVIOR_CONDITION.NOT_AVAILABLE:
                gameController.uiManager.ShowMessageWindow("選択不可能です", callback);
                break;
            default:
                callback();
                break;
        }
    }

    /// <summary>
    /// Depends on enum order: every type from GAME_ROMANCE through GAME_SOCIAL counts as a game,
    /// plus EROGAME outside that range, so reordering Behavior.TYPE changes the result.
    /// </summary>
    public static bool IsGame(Behavior.TYPE type)
    {
        return (type >= Behavior.TYPE.GAME_ROMANCE && type <= Behavior.TYPE.GAME_SOCIAL) || type == Behavior.TYPE.EROGAME;
    }

    public static bool IsGoOut(Behavior.TYPE type)
    {
        // Also relies on enum order, covering WALKING through ANIMESHOP inclusive.
        return (type >= Behavior.TYPE.WALKING && type <= Behavior.TYPE.ANIMESHOP);
    }

    public static bool CanHealSociophobia(Behavior.TYPE type)
    {
        // Going-out behaviors never count. A job counts unless the current job is in the HOMEWORK
        // category.
        if (type >= Behavior.TYPE.WALKING && type <= Behavior.TYPE.ANIMESHOP) return false;
        if (type == Behavior.TYPE.JOB)
        {
            // With no current job, JOB counts.
            if (SingletonMonoBehaviour<GameController>.Instance.curJob != null &&
                SingletonMonoBehaviour<GameController>.Instance.curJob.category == Job.CATEGORY.HOMEWORK)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// item is null whenever the result is false. For EATING a dish is preferred over food, and for
    /// DRINKING a drink must be picked. Any other type returns true with a null item once its
    /// condition is AVAILABLE.
    /// </summary>
    public bool IsBehaviorAvailable(Behavior.TYPE type, out StorageItem item)
    {
        GameController gameController = SingletonMonoBehaviour<GameController>.Instance;

        item = null;
        if (IsBehaviorAvailable(GetBehavior(type)) != BEHAVIOR_CONDITION.AVAILABLE) return false;

        if (type == Behavior.TYPE.EATING)
        {
            item = gameController.storage.GetRandomItemOfCategory(Item.CATEGORY.DISH);
            if (item == null)
            {
                item = gameController.storage.GetRandomItemOfCategory(Item.CATEGORY.FOOD);
            }
            if (item == null) return false;
        }
        else if (type == Behavior.TYPE.DRINKING)
        {
            item = gameController.storage.GetRandomItemOfCategory(Item.CATEGORY.DRINK);
            if (item == null) return false;
        }
        return true;
    }

    /// <summary>
    /// Maps a parameter to the behavior that acts on it. Several parameters share one behavior, for
    /// example SLEEPINESS, STAMINA and CONCENTRATION all give SLEEPING. Unlisted types give NONE,
    /// which callers skip.
    /// </summary>
    public static Behavior.TYPE GetBehaviorForParameter(Parameter parameter)
    {

        switch (parameter.type)
        {
            case Parameter.TYPE.DESIRE: return Behavior.TYPE.MASTURBATION;
            case Parameter.TYPE.CLEAN: return Behavior.TYPE.SHOWER;
            case Parameter.TYPE.THIRST: return Behavior.TYPE.DRINKING;
            case Parameter.TYPE.HUNGRY: return Behavior.TYPE.EATING;
            case Parameter.TYPE.DEFECATE: return Behavior.TYPE.TOILET;
            case Parameter.TYPE.HAIR_MESS: return Behavior.TYPE.STYLING;
            case Parameter.TYPE.STRESS: return Behavior.TYPE.ANIME;
            case Parameter.TYPE.SLEEPINESS: return Behavior.TYPE.SLEEPING;
            case Parameter.TYPE.MUSCLE: return Behavior.TYPE.MUSCLEBUILD;
            case Parameter.TYPE.STAMINA: return Behavior.TYPE.SLEEPING;
            case Parameter.TYPE.POSITIVITY: return Behavior.TYPE.LAUNDRY;
            case Parameter.TYPE.OBESITY: return Behavior.TYPE.MUSCLEBUILD;
            case Parameter.TYPE.CONCENTRATION: return Behavior.TYPE.SLEEPING;
            case Parameter.TYPE.APPROVAL: return Behavior.TYPE.POSTSNS;
            case Parameter.TYPE.LIVING_MESS: return Behavior.TYPE.CLEANROOM;
            case Parameter.TYPE.KITCHEN_MESS: return Behavior.TYPE.DISHWASH;
            case Parameter.TYPE.BATH_MESS: return Behavior.TYPE.CLEANBATH;
            case Parameter.TYPE.TOILET_MESS: return Behavior.TYPE.CLEANTOILET;
            case Parameter.TYPE.SENSE: return Behavior.TYPE.MAKEUP;
            case Parameter.TYPE.BOREDOM: return Behavior.TYPE.MANGA;
        }
        return Behavior.TYPE.NONE;
    }
}
