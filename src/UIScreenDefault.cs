/*
 * Plain screen component that uses the base UIScreen behaviour unchanged.
 */
using UnityEngine;

public class UIScreenDefault : BaseUIScreenManager.UIScreen {
}
