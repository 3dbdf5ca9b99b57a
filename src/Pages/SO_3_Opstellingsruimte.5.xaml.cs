using Microsoft.Maui.Controls;
using System;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Devices;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Drawing;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Plugin.Maui.Audio;
using Font = Microsoft.Maui.Font;




namespace TORDAFEN.Pages;

public partial class SOOpstellingsruimte : ContentPage
{
	private bool _sendingMail;

	public SOOpstellingsruimte()
	{
		InitializeComponent();
		// Fire-and-forget: the load runs after construction. Setting Text raises TextChanged, so
		// each loaded value is written back to server and Preferences.
		_ = LoadSavedTextsAsync();
	}

    private async Task LoadSavedTextsAsync()
    {
        // Server copy wins whenever ReadTextAsync returns non-null, even an empty string; the
        // Preferences value is used only when the server gives null.
        var serverText = await FTPManager.ReadTextAsync("3.1 Wat is volgens jou de wiskundige uitdrukking die je kunt gebruiken om de afstand d(t) tussen de knop en Kim te berekenen op het moment dat Kim de knop heeft ingedrukt?.txt");
        var localText = Preferences.Default.Get("3.1 Wat is volgens jou de wiskundige uitdrukking die je kunt gebruiken om de afstand d(t) tussen de knop en Kim te berekenen op het moment dat Kim de knop heeft ingedrukt?", "");
        OpstellingsruimteAfstand.Text = serverText ?? localText;
        var serverText1 = await FTPManager.ReadTextAsync("3.2 Waarom kan de diameter van de cirkel niet variÃ«ren (1 punt)?.txt");
        var localText1 = Preferences.Default.Get("3.2 Waarom kan de diameter van de cirkel niet variÃ«ren (1 punt)?", "");
        Opstellingsruimte_Diameter.Text = serverText1 ?? localText1;
    }

    private void OpstellingsruimteAfstand_TextChanged(object? sender, TextChangedEventArgs e)
    {
        SaveText("3.1 Wat is volgens jou de wiskundige uitdrukking die je kunt gebruiken om de afstand d(t) tussen de knop en Kim te berekenen op het moment dat Kim de knop heeft ingedrukt?", OpstellingsruimteAfstand.Text);
    }

    private void OpstellingsruimteDiameter_TextChanged(object? sender, TextChangedEventArgs e)
    {
        SaveText("3.2 Waarom kan de diameter van de cirkel niet variÃ«ren (1 punt)?", Opstellingsruimte_Diameter.Text);
    }

    /// <summary>
    /// async void, so callers cannot await it and exceptions are not observed by them. Preferences
    /// is set only after the server write completes, so a failing write skips the local save.
    /// </summary>
    private async void SaveText(string prefKey, string? text)
    {
        string textStr = text ?? "";
        await FTPManager.WriteTextAsync($"{prefKey}.txt", textStr);
        Preferences.Default.Set(prefKey, textStr);
    }

    private void Diameter_Toegelicht(object? sender, CheckedChangedEventArgs e)
    {
        if (sender is RadioButton radioButton && e.Value)
        {
            string answer = "";

            if (radioButton.Value is string s)
                answer = s;
            else if (radioButton.Value is int i)
                answer = i.ToString();

            // Value is set in XAML as "1", "2" or "3"; an empty or non-numeric answer makes
            // Convert.ToInt32 throw.
            int selectedQuestion = Convert.ToInt32(answer);
            Antw3_2.Text = $"Geselecteerd antwoord: {selectedQuestion}";

            // This file name differs from the one read at load, so the chosen option is not
            // restored into the editor.
            _ = FTPManager.WriteTextAsync("3.2Waarom kan de diameter van de cirkel niet variÃ«ren(1punt)?.txt", selectedQuestion.ToString());
            Preferences.Default.Set("DiameterValue", selectedQuestion);
        }
    }
}
