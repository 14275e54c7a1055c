/*
 * Holds one car's fixed stats, prices, cosmetics and camera offsets as serialized data, while its
 * per-player state (purchase, the five upgrade levels, and the last chosen colour, decal and
 * tires) is read and written through DataController, with model as the only key passed. Upgraded
 * stats are worked out on each read as base × (1 + 0.05 × level), so nothing stored needs
 * refreshing after an upgrade.
 */
using System;
using UnityEngine;

[Serializable]
public class CarData {
	// Each upgrade level adds this share of the base stat.
	const float upgradeStep = 0.05f;

	public string model;
	public int index;
	public int price;
	public bool hasExtraLife;

	public float maxSpeed;
	public float acceleration;
	public float handling;
	public float braking;
	public float nitro;

	public int maxSpeedMaxUpgrades;
	public int accelerationMaxUpgrades;
	public int handlingMaxUpgrades;
	public int brakingMaxUpgrades;
	public int nitroMaxUpgrades;

	public int upgradeMaxSpeedPrice;
	public int upgradeAccelerationPrice;
	public int upgradeHandlingPrice;
	public int upgradeBrakingPrice;
	public int upgradeNitroPrice;

	public CarColor[] availableColors;
	public CarDecal[] availableDecals;
	public CarTire[] availableTires;
	public CarTire lowPolyTires;

	public float enginePitchModifier;
	public int engineSoundID;
	public Vector2 size;
	public Vector3[] exhaustPositions;
	public Vector3 hoodCameraOffset;
	public Vector3 backCameraOffset;
	public float xRotationFactor;

	/// <summary>
	/// Objects with the same model value read and write the same state, so model must be unique per
	/// car.
	/// </summary>
	public bool isPurchased {
		get { return DataController.instance.isCarPurchased(model); }
		set { DataController.instance.setCarPurchased(model, value); }
	}

	public int maxSpeedUpgradeLevel {
		get { return DataController.instance.getMaxSpeedUpgradeLevelForCar(model); }
	}

	public int accelerationUpgradeLevel {
		get { return DataController.instance.getAccelerationUpgradeLevelForCar(model); }
	}

	public int handlingUpgradeLevel {
		get { return DataController.instance.getHandlingUpgradeLevelForCar(model); }
	}

	public int brakingUpgradeLevel {
		get { return DataController.instance.getBrakingUpgradeLevelForCar(model); }
	}

	public int nitroUpgradeLevel {
		get { return DataController.instance.getNitroUpgradeLevelForCar(model); }
	}

	public float upgradedMaxSpeed {
		get { return maxSpeed * (1f + upgradeStep * maxSpeedUpgradeLevel); }
	}

	public float upgradedAcceleration {
		get { return acceleration * (1f + upgradeStep * accelerationUpgradeLevel); }
	}

	public float upgradedHandling {
		get { return handling * (1f + upgradeStep * handlingUpgradeLevel); }
	}

	public float upgradedBraking {
		get { return braking * (1f + upgradeStep * brakingUpgradeLevel); }
	}

	public float upgradedNitro {
		get { return nitro * (1f + upgradeStep * nitroUpgradeLevel); }
	}

	/// <summary>
	/// These only forward the model to DataController; the MaxUpgrades fields are not read here.
	/// </summary>
	public void increaseMaxSpeedUpgradeLevel() {
		DataController.instance.increaseMaxSpeedUpgradeLevel(model);
	}

	public void increaseAccelerationUpgradeLevel() {
		DataController.instance.increaseAccelerationUpgradeLevel(model);
	}

	public void increaseHandlingUpgradeLevel() {
		DataController.instance.increaseStrafeSpeedUpgradeLevel(model);
	}

	public void increaseBrakingUpgradeLevel() {
		DataController.instance.increaseBrakingSpeedUpgradeLevel(model);
	}

	public void increaseNitroUpgradeLevel() {
		DataController.instance.increaseNitroUpgradeLevel(model);
	}

	// The last selected items are stored as their index in the arrays above.
	public CarColor lastSelectedColor {
		// The stored index is used directly as an array position, so each item's index field must
		// equal its place in availableColors (and likewise for decals and tires), or the getter
		// returns a different item; an index outside the array throws IndexOutOfRangeException.
		get { return availableColors[DataController.instance.getLastSelectedColorForCar(model)]; }
		set { DataController.instance.setLastSelectedColorForCar(model, value.index); }
	}

	public CarDecal lastSelectedDecal {
		get { return availableDecals[DataController.instance.getLastSelectedDecalForCar(model)]; }
		set { DataController.instance.setLastSelectedDecalForCar(model, value.index); }
	}

	public CarTire lastSelectedTire {
		get { return availableTires[DataController.instance.getLastSelectedTiresForCar(model)]; }
		set { DataController.instance.setLastSelectedTiresForCar(model, value.index); }
	}
}
