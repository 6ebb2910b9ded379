/*
 * Tracks skill progress and open state, plus ability open flags, and converts both to and from
 * plain arrays for saving. Skill entries live in skillInfos and are added only when a skill is
 * first set, so unseen skills read as closed with progress 0. Ability flags are a bool array
 * indexed by the type's integer value. SkillInfoParam stores the skill as an int, and
 * SkillInfo.CopyFrom turns it back into a Skill through GameController.Instance.skillManager.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SkillInfo
{
	public Skill skill;
	public bool isOpened;
	public int progress;

	public SkillInfo(){}
	public SkillInfo( Skill skill_ )
	{
		skill = skill_;
		isOpened = false;
		progress = 0;
	}

	public void CopyFrom( SkillInfoParam src )
	{
		// The skill is found by casting the int back to Skill.TYPE and searching skills, which
		// gives null if none matches.
		skill = GameController.Instance.skillManager.GetSkill( (Skill.TYPE)src.skillType );
		isOpened = src.isOpened;
		progress = src.progress;
	}
}

[System.Serializable]
public class SkillInfoParam
{
	public int skillType;
	public bool isOpened;
	public int progress;

	public SkillInfoParam(){}

	public void CopyFrom( SkillInfo src )
	{
		skillType = (int)src.skill.type;
		isOpened = src.isOpened;
		progress = src.progress;
	}
}

public class SkillManager : MonoBehaviour
{
	[HideInInspector]
	public List<SkillInfo> skillInfos = new List<SkillInfo>();
	public Skill[] skills;
	public Ability[] abilities;
	/// <summary>
	/// The index is (int)Ability.TYPE, so the array must be long enough to cover every type that is
	/// passed in.
	/// </summary>
	public bool[] abilityOpened;
	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	/// <summary>
	/// This is a linear search: the first entry with a matching type wins, and null means no match.
	/// </summary>
	public Skill GetSkill( Skill.TYPE type )
	{
		foreach( Skill i in skills )
		{
			if( i.type==type ) return i;
		}
		return null;
	}
	public Skill GetSkillByID( string ID )
	{
		foreach( Skill i in skills )
		{
			if( i.ID.Equals(ID) ) return i;
		}
		return null;
	}

	public Ability GetAbility( Ability.TYPE type )
	{
		foreach( Ability i in abilities )
		{
			if( i.type==type ) return i;
		}
		return null;
	}
	public Ability GetAbilityByID( string ID )
	{
		foreach( Ability i in abilities )
		{
			if( i.ID.Equals(ID) ) return i;
		}
		return null;
	}

	public void UpdateByTime()
	{
	}

	public bool IsSkillOpened( Skill.TYPE type )
	{
		foreach( SkillInfo i in skillInfos )
		{
			if( i.skill.type==type )
			{
				return i.isOpened;
			}
		}
		return false;
	}
	public void SetSkillOpened( Skill.TYPE type, bool value )
	{
		foreach( SkillInfo i in skillInfos )
		{
			if( i.skill.type==type )
			{
				i.isOpened = value;
				return;
			}
		}
		// There is no entry for this type yet, so one is created with progress 0 and added.
		SkillInfo skillInfo = new SkillInfo( GetSkill(type) );
		skillInfo.isOpened = value;
		skillInfos.Add(skillInfo);
	}

	public int GetSkillProgress( Skill.TYPE type )
	{
		foreach( SkillInfo i in skillInfos )
		{
			if( i.skill.type==type )
			{
				return i.progress;
			}
		}
		return 0;
	}
	public bool SetSkillProgress( Skill.TYPE type, int value )
	{
		foreach( SkillInfo i in skillInfos )
		{
			if( i.skill.type==type )
			{
				i.progress = value;
				// Reaching the required time opens the skill, but a lower value never closes it.
				// For example, with a required time of 10, setting 12 opens the skill, and setting
				// 5 later leaves it open.
				if( i.progress>=i.skill.GetRequiredTime() )
				{
					i.isOpened = true;
				}
				return i.isOpened;
			}
		}
		SkillInfo skillInfo = new SkillInfo( GetSkill(type) );
		skillInfo.progress = value;
		if( skillInfo.progress>=skillInfo.skill.GetRequiredTime() )
		{
			skillInfo.isOpened = true;
		}
		skillInfos.Add(skillInfo);
		return skillInfo.isOpened;
	}
	public bool AddSkillProgress( Skill.TYPE type, int value )
	{
		// A missing entry counts as 0, so adding 3 to an unseen skill stores 3 and may open it.
		return SetSkillProgress( type, GetSkillProgress(type)+value );
	}

	public bool IsAbilityOpened( Ability.TYPE type )
	{
		return abilityOpened[(int)type];
	}
	public void SetAbilityOpened( Ability.TYPE type, bool value )
	{
		abilityOpened[(int)type] = value;
	}
	public int GetAbilityRequiredExp( Ability.TYPE type )
	{
		return GetAbility(type).requiredExp;
	}

	public bool[] AbilityOpenedToArray()
	{
		bool[] arr = new bool[abilityOpened.Length];
		for( int i=0; i<abilityOpened.Length; ++i )
		{
			arr[i] = abilityOpened[i];
		}
		return arr;
	}
	public void AbilityOpenedFromArray( bool[] src )
	{
		if( src==null ) return;
		// The current array length decides the loop. With length 4 and a src of length 2, the
		// result is [src0, src1, false, false]. Any extra src values are ignored.
		for( int i=0; i<abilityOpened.Length; ++i )
		{
			if( i>=src.Length )
			{
				abilityOpened[i] = false;
				continue;
			}

			abilityOpened[i] = src[i];
		}
	}

	public int GetOpenedSkillCount()
	{
		int num = 0;
		foreach( SkillInfo i in skillInfos )
		{
			if( i.isOpened ) ++num;
		}
		return num;
	}

	public SkillInfoParam[] SkillInfoToArray()
	{
		int num = skillInfos.Count;
		// An empty list is written out as null, which SkillInfoFromArray reads back as no entries.
		if( num<=0 ) return null;
		SkillInfoParam[] arr = new SkillInfoParam[num];
		for( int i=0; i<num; ++i )
		{
			arr[i] = new SkillInfoParam();
			arr[i].CopyFrom( skillInfos[i] );
		}
		return arr;
	}
	public void SkillInfoFromArray( SkillInfoParam[] src )
	{
		// Clearing happens before the null check, so a null src also resets the list to empty.
		skillInfos.Clear();

		if( src==null ) return;
		int num = src.Length;
		if( num<=0 ) return;
		for( int i=0; i<num; ++i )
		{
			SkillInfo skillInfo = new SkillInfo();
			skillInfo.CopyFrom( src[i] );
			skillInfos.Add( skillInfo );
		}
	}
}
