namespace TMClientWPF.Messages;

/// <summary>
/// fired when dipTest detects firmware is upgrading a DigiVu device. Switched off when all devices are done
/// </summary>
public class DigiVuFirmwareUpgradingMessage
{
}
