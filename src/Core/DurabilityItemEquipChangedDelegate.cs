/// <summary>
/// Armor or melee weapon equip change; called with the old id, then the new one.
/// </summary>
public delegate void DurabilityItemEquipChangedDelegate(string id);
