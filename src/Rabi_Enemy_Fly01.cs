/*
 * Concrete enemy type that adds nothing to the inherited walking, turning and death behaviour.
 */
using UnityEngine;

public class Rabi_Enemy_Fly01 : Rabi_Enemy {
}
