/*
 * Fills a translation table with fixed pairs of English source text and translated text for one of
 * seven language codes. LoadEmbedded tests the code it gets against "nl", "es", "de", "fr", "it",
 * "pt" and "ca" in that order. The first match runs a long series of Add calls, each passing an
 * English key followed by its translation, and then returns, so at most one block runs per call. A
 * code that matches none of the seven adds nothing. The pairs cover interface words, relative-time
 * phrases, date and time format patterns and culture names, and many keys contain brace slots that
 * their values keep.
 */
using System;
using System.Collections.Generic;

namespace System {
	static partial class L {
		internal partial class Translations {
			/// <summary>
			/// Runs on a Translations instance and returns nothing. It gives no sign of whether the
			/// code was recognised, so a caller cannot tell from this method alone whether any
			/// pairs were added. Matching uses C# string ==, which is ordinal and case-sensitive:
			/// "nl" matches, but "NL", "nl-NL" or " nl" do not. A null langCode compares unequal to
			/// every literal without throwing, so it falls through all seven tests and nothing is
			/// added. Pairs reach Add in source order, so when a block passes a key twice, the
			/// later call always runs second.
			/// </summary>
			public void LoadEmbedded(string langCode) {
				// Dutch block, and the longest of the seven. Besides the shared interface texts,
				// it carries shop, checkout, loyalty, registration, password and newsletter pairs
				// that several other blocks lack. A key missing from this list gets no Dutch value
				// from this method. Note that the two-letter "en" and "en-UK" keys that other
				// blocks supply do not appear here.
				if(langCode == "nl") {
					// The short word "at" is a key of its own, apart from the longer "Yesterday at
					// {0}" key further down. That key carries its own full Dutch sentence, so
					// nothing has to join "om" to other words to build it.
					Add("at","om");
					Add("now","nu");
					// These four compact keys each pair a {0} slot with a one-letter unit. Dutch
					// keeps "s", "m" and "d" but turns the hour unit "h" into "u". With 3 in the
					// slot the hour key gives "3u", not "3h", while the seconds key still gives
					// "3s".
					Add("{0}s","{0}s");
					Add("{0}m","{0}m");
					Add("{0}h","{0}u");
					Add("{0}d","{0}d");
					// The key "en-Us", with a lowercase "s", maps to a culture name of the form
					// language-REGION; here that is "nl-NL". Each of the seven blocks gives this
					// same key a culture name. Because the key is an exact string, "en-US" with a
					// capital "S" is a different string from this key.
					Add("en-Us","nl-NL");
					// Key and value are .NET custom date format patterns. The single quotes around
					// "/" make the slash a literal character instead of the culture's date
					// separator. The Dutch value puts the day first, uses hyphens and drops the
					// day's leading zero. So day 5 of month 3 comes out as "5-03-" followed by the
					// four-digit year, where the key pattern gives "03/05/" and the year.
					Add("MM'/'dd'/'yyyy","d-MM-yyyy");
					// These patterns map to themselves. With "ddd" and "MMMM" the weekday and
					// month names come from the culture used to format the date, so the output
					// turns Dutch when a Dutch culture is used, even though the pattern itself
					// stays the same.
					Add("ddd d MMMM yyyy","ddd d MMMM yyyy");
					Add("d MMMM yyyy","d MMMM yyyy");
					Add("d MMMM","d MMMM");
					// "MMM" is the abbreviated month name in .NET custom date formats. The pattern
					// is kept as is, and the abbreviation text comes from whichever culture
					// formats the date.
					Add("MMM","MMM");
					// Minutes, seconds and milliseconds in a fixed form, identical in every block.
					// A span of 2 minutes and 7.045 seconds formats as "02:07.045", since "mm" and
					// "ss" pad to two digits and "fff" prints three fractional digits.
					Add("mm:ss.fff","mm:ss.fff");
					// The key is a 12-hour clock pattern with an AM/PM designator ("tt"), and the
					// value is a 24-hour pattern with a zero-padded hour. A time five minutes past
					// two in the afternoon gives "2:05 PM" under the key and "14:05" under the
					// value. All seven blocks give this key the same "HH:mm" value.
					Add("h:mm tt","HH:mm");
					// "Now" and the earlier "now" differ only in their first letter, so they are
					// two distinct strings and get separate Dutch values: "Zojuist" for the
					// capitalised key and "nu" for the lowercase one.
					Add("Now","Zojuist");
					// "date" and "Date" are passed as separate keys in the same way. Here both
					// values differ only in case, "datum" and "Datum", following the case of their
					// keys.
					Add("date","datum");
					Add("Date","Datum");
					Add("time","tijd");
					// The relative-time keys come as a fixed singular phrase and as plural phrases
					// with a slot. This list only supplies both forms; choosing between them is
					// left to the code that asks for a text. With 5 in the slot, "{0} minutes ago"
					// gives "5 minuten geleden". "1 minute ago" has no slot and always reads the
					// same.
					Add("1 minute ago","1 minuut geleden");
					Add("{0} minutes ago","{0} minuten geleden");
					// The singular hour key still carries a {0} slot, unlike "1 minute ago". The
					// number is therefore filled in rather than fixed: 1 gives "1 uur geleden".
					// The plural key on the next line gives "uren" instead of "uur".
					Add("{0} hour ago","{0} uur geleden");
					Add("{0} hours ago","{0} uren geleden");
					// The slot comes after "om" in Dutch, the same place as in the English key. If
					// the slot is filled with "14:05", the text reads "Gisteren om 14:05".
					Add("Yesterday at {0}","Gisteren om {0}");
					Add("{0} day ago","{0} dag geleden");
					Add("{0} days ago","{0} dagen geleden");
					Add("{0} week ago","{0} week geleden");
					Add("{0} weeks ago","{0} weken geleden");
					Add("{0} month ago","{0} maand geleden");
					Add("{0} months ago","{0} maanden geleden");
					// "Today", "Yesterday" and "The day before yesterday" are fixed day labels
					// with no slot. They sit beside the numbered "{0} day ago" forms, so a label
					// for these days needs no number.
					Add("Today","Vandaag");
					Add("Yesterday","Gisteren");
					Add("The day before yesterday","Eergisteren");
					Add("is empty","is leeg");
					// "1 entry" is a plain key. The plural key uses the "D" format specifier on
					// its slot, which, for an integer argument in .NET composite formatting,
					// writes plain decimal digits with no group separator: 1200 gives "1200
					// entries". The Dutch value keeps "{0:D}" exactly.
					Add("1 entry","1 entry");
					Add("{0:D} entries","{0:D} entries");
					Add("video","video");
					// The value contains an apostrophe inside a double-quoted C# string, which
					// needs no escape. "videos" and "Videos" are separate keys that differ only in
					// case, and both get "video's" with matching case.
					Add("videos","video's");
					Add("Videos","Video's");
					Add("Refreshed","Ververst");
					// The product-name key maps to itself. A lookup of it returns the same text in
					// Dutch as in English.
					Add("PelveDor","PelveDor");
					Add("Preview","Preview");
					Add("Previewer","Previewer");
					// "Comments" and "comments" are separate keys that differ only in their first
					// letter, and their Dutch values follow the same casing: "Reacties" and
					// "reacties".
					Add("Comments","Reacties");
					Add("comments","reacties");
					// The slot starts the sentence in both key and value. With 4 in the slot, the
					// Dutch reads "4 praten hierover".
					Add("{0} talk about this","{0} praten hierover");
					// With 3 in the slot, the Dutch reads "3 personen vinden dit leuk". The slot
					// stays at the front as in the key.
					Add("{0} people like this","{0} personen vinden dit leuk");
					Add("Add a comment...","Schrijf een reactie...");
					Add("There are no comments yet.","Er zijn nog geen reacties.");
					Add("There are no comments.","Er zijn geen reacties.");
					Add("Unable to post comment.","Reactie versturen is mislukt.");
					Add("Post comment","Reactie versturen");
					Add("Cancel","Annuleren");
					Add("Done","Sluiten");
					Add("Upcoming","Toekomst");
					Add("Past","Verleden");
					Add("Share this app","Share de app");
					Add("I need support","Meld een probleem");
					Add("Build with PelveDor","Gemaakt met PelveDor");
					Add("Favorites", "Favoriten");
					Add("Buy tickets","Koop kaarten");
					Add("BUY TICKET","KOOP TICKET");
					Add("Description","Omschrijving");
					Add("Event","Evenement");
					Add("No events available","Er konden geen evenementen worden gevonden");
					Add("More","Meer");
					Add("Share","Delen");
					Add("Alert","Melding");
					Add("Delete","Verwijderen");
					Add("Add","Toevoegen");
					Add("Show route","Toon route");
					Add("Back","Terug");
					Add("Buy","Koop");
					// "Loading...", "Loading.." and "Loading" differ only in their trailing dots.
					// They are three distinct strings, and the block supplies a Dutch value for
					// each, with the same number of dots.
					Add("Loading...","Laden...");
					Add("Loading..","Laden..");
					Add("Loading","Laden");
					Add("pictures","foto's");
					// The whole English sentence, question mark included, is the key. Reworded
					// English, even a change of one word, is a different string, and no pair here
					// covers it.
					Add("Would you like to open the Maps application to view this route?","Wilt u de route naar deze locatie openen in de Maps applicatie?");
					Add("Connection error","Verbindingsfout");
					Add("Pull down","Sleep naar beneden om te verversen");
					Add("Release to refresh","Laat los om te verversen");
					// The slot follows the colon in both languages. If it holds "14:05", the text
					// reads "Laatste update: 14:05".
					Add("Last update: {0}","Laatste update: {0}");
					Add("Retrieving timeline...","Tijdlijn ophalen...");
					Add("Follow","Volgen");
					Add("Tweet","Tweet");
					Add("Tweets","Tweets");
					Add("Followers","Volgers");
					Add("Send","Verstuur");
					Add("My Likes","Mijn likes");
					Add("All","Alles");
					Add("Like","Like");
					Add("Unlike","Unlike");
					// Two slots in the same order as the key. With 3 and 10 the text reads "Foto 3
					// van 10".
					Add("Photo {0} of {1}","Foto {0} van {1}");
					Add("No photos","Geen foto's");
					Add("You are now logged in to Facebook. Please hit the like button.","Je bent nu ingelogd op Facebook. Klik op de 'vind ik leuk' knop.");
					Add("Yes","Ja");
					Add("No","Nee");
					Add("Phone","Telefoon");
					Add("Email","Email");
					Add("Website","Website");
					Add("Address","Adres");
					Add("Contact","Contact");
					Add("Follow us on","Volg ons via");
					Add("Twitter","Twitter");
					Add("Facebook","Facebook");
					Add("LinkedIn","LinkedIn");
					Add("Call","Bellen");
					// The two call prompts differ by the word "number", so they are two keys. With
					// "Support" in the slot, the first gives "Wilt u Support bellen?".
					Add("Do you want to call {0}?","Wilt u {0} bellen?");
					Add("Do you want to call number {0}?","Wilt u het nummer {0} bellen?");
					Add("The call action could not be started.","De bellen actie kan niet gestart worden.");
					Add("Other","Overige");
					Add("Drawing","Tekening");
					Add("Deployment","Deployment");
					Add("Which Twitter account do you want to use?","Welk Twitter account wil je gebruiken?");
					Add("To interact with other users and use features such as follow, retweeting and more, please connect your account.","Om met andere gebruikers te communiceren en om mogelijkheden te gebruiken zoals volgen, retweeten en meer, koppel dan je account.");
					Add("Your twitter accounts","Uw Twitter accounts");
					Add("No active Twitter accounts found, in order to use twitter functionality, please add your Twitter account in the Settings menu from your iPhone","Geen Twitter accounts gevonden, om de Twitter functionaliteit te gebruiken, voegt u dan uw Twitter account toe in het Instellingenmenu van uw iPhone.");
					Add("Accounts","Accounts");
					Add("OK","OK");
					Add("Tweet from {0}","Tweet van {0}");
					// "ON" and "OFF" are upper-case keys with upper-case Dutch values, "AAN" and
					// "UIT". The case of the key is part of the string.
					Add("ON","AAN");
					Add("OFF","UIT");
					Add("required","verplicht");
					Add("Notification","Nieuw bericht");
					Add("Map","Kaart");
					Add("List","Lijst");
					Add("Coming soon","Komt binnenkort");
					Add("Protected","Afgeschermd");
					Add("Enter a search phrase or username.","Vul een zoekopdracht of gebruikersnaam in.");
					Add("No images matched this query.","Er zijn geen foto's gevonden voor deze zoekopdracht");
					Add("Folder","Folder");
					// The "@" before the slot is literal text in both key and value, so the
					// caller's account name is written without it. "example" gives "...het account
					// @example.".
					Add("No permission to read tweets from the account @{0}.","Geen toestemming om tweets op te halen van het account @{0}.");
					Add("Next >","Volgende >");
					Add("Voting is not yet allowed.","Stemmen is nog niet toegestaan.");
					Add("Voting is no longer allowed.","Stemmen is niet langer toegestaan.");
					Add("Vote submission failed.","Stem kon niet uitgebracht worden.");
					Add("You have already voted.","U heeft uw stem al uitgebracht.");
					Add("Click here to vote!","Klik hier om te stemmen!");
					// The slot sits between the two sentences with no space on either side.
					// Whatever fills it, for example a line-break string, joins them in the Dutch
					// value exactly as in the English key.
					Add("Voting hasn't started yet.{0}Please come back later.","Het stemmen is nog niet begonnen.{0}Kom op een later tijdstip terug.");
					Add("Voting is closed. You can't vote anymore.","Stemmen is niet meer toegestaan.");
					Add("Your vote could not be processed.","Uw stem kon niet worden verwerkt.");
					Add("The Spotify app is required to play music using Spotify.","U heeft de Spotify app nodig om muziek af te kunnen spelen.");
					Add("Retrieving data...","Gegevens ophalen...");
					Add("Logged in as:","Ingelogd als:");
					Add("Logged in as","U bent ingelogd als");
					Add("You do not have any applications.","U heeft nog geen applicaties.");
					Add("No internet connection available.","Er is geen verbinding met internet.");
					// The key is a whole HTML document. The value keeps the same tags and heading
					// text and changes only the body sentence, so the structure of the markup
					// stays the same after translation.
					Add("<html><body><h1>Live view</h1>Go to the design website to make a live connection with this device.</body></html>","<html><body><h1>Live view</h1>Ga naar de designer website om een live verbinding te maken met deze telefoon.</body></html>");
					Add("Waiting for designer","Wacht op designer.");
					Add("Or login with","Of login met");
					Add("LiveView","LiveView");
					Add("Connect","Verbinden");
					Add("The connection was closed.","De verbinding is verbroken.");
					Add("Retrying connection.","Opnieuw verbinden.");
					Add("Start","Start");
					Add("1 other device is waiting.","Er wacht nog 1 ander device.");
					// The devices count uses the "D" specifier as the entries key does. With 4 the
					// Dutch reads "Er wachten nog 4 devices.". The fixed "1 other device is
					// waiting." key above covers the single case.
					Add("There are {0:D} devices waiting.","Er wachten nog {0:D} devices.");
					Add("Waiting for browser...","Wachten op browser...");
					Add("Browser connected.","Browser verbonden.");
					// "Abort" and "Cancel" are separate keys with different Dutch values,
					// "Afbreken" and "Annuleren", so a screen can use one word or the other.
					Add("Abort","Afbreken");
					Add("Unknown invitation.","De uitnodiging is niet bekend.");
					Add("Please fill in your e-mail address and password.","Vul uw E-mailadres en wachtwoord in.");
					Add("You can only sign in with Facebook, Twitter or Google+ if you already have an account with www.pelvedor.com.","Inloggen via Facebook, Twitter of Google+ is alleen mogelijk als je al een account hebt aangemaakt op www.pelvedor.com.");
					Add("<html><body><h1>LiveView</h1>Start LiveView in the browser to connect to this phone.</body></html>","<html><body><h1>LiveView</h1>Start LiveView in de browser om verbinding met deze telefoon te maken.</body></html>");
					Add("Start LiveView in the browser to connect to this phone.","Start LiveView in de browser om verbinding met deze telefoon te maken.");
					Add("You are logged in to multiple browsers. Pick the session you want to connect with.","Je bent ingelogd op meerdere browsers. Kies de sessie waar je mee wilt verbinden.");
					Add("Session {0}","Sessie {0}");
					Add("Share this track via...","Deel deze track via...");
					Add("Share this album via...","Deel dit album via...");
					Add("Share this site via...","Deel deze site via...");
					Add("Browser","Browser");
					Add("Datasource not available","Databron niet beschikbaar");
					Add("Product not found","Product niet gevonden");
					Add("Price:","Prijs:");
					Add("Shipping:","Verzendkosten:");
					Add("In store:","Voorraad:");
					Add("Height:","Hoogte:");
					Add("Width:","Breedte:");
					Add("Depth:","Diepte:");
					Add("Weight:","Gewicht:");
					Add("Manufacturer:","Fabrikant:");
					Add("No valid category found","Geen geldige categorie gevonden");
					// The euro sign and its space stay before the slot. A value of "12" gives
					// "Prijs: € 12".
					Add("Price: € {0}","Prijs: € {0}");
					Add("You must answer this question before continuing.","Beantwoord eerst deze vraag voordat u verder kunt.");
					Add("The app is being downloaded.","De app wordt gedownload. Even geduld.");
					Add("Loaderror","Fout tijdens laden");
					Add("No startpage found in the app.","De app bevat geen startpagina (index.html).");
					Add("The app could not be loaded.","De app kan niet geladen worden.");
					Add("One moment","Wachten");
					Add("Content","Inhoud");
					Add("Design","Vormgeving");
					Add("Dashboard","Dashboard");
					Add("ACCOUNT","ACCOUNT");
					Add("Name","Naam");
					Add("Library","Bibliotheek");
					Add("Do you want to delete this image?","Wilt u deze afbeelding verwijderen?");
					Add("Your name","Uw naam");
					Add("Your email","Uw E-mailadres");
					Add("Subject","Het onderwerp");
					Add("Message","Bericht");
					Add("The application could not be started.","De applicatie kan niet gestart worden.");
					Add("Application deleted","Applicatie verwijderd");
					Add("The application was deleted","Applicatie was verwijderd");
					Add("No Google+ account.","Geen Google+ account.");
					Add("No facebook account.","Geen facebook account.");
					Add("No Instagram account.","Geen Instagram account.");
					Add("No Twitter account.","Geen Twitter account.");
					Add("Invalid Google+ account.","Ongeldig Google+ account.");
					Add("Invalid facebook account.","Ongeldig facebook account.");
					Add("This Google+ account is protected.","Het Google+ account is afgeschermd.");
					Add("This facebook account is protected.","Het facebook account is afgeschermd.");
					Add("The account could not be accessed.","De gegevens konden niet opgehaald worden.");
					Add("Google+ could not be accessed.","Kon geen verbinding maken met Google+.");
					Add("Facebook could not be accessed.","Kon geen verbinding maken met facebook.");
					Add("Invalid Google Calendar account.","Ongeldig Google Calendar account.");
					Add("The Google Calendar account is protected.","Het Google Calendar account is afgeschermd.");
					Add("Google Calendar could not be accessed.","Kon geen verbinding maken met Google Calendar.");
					Add("Edit","Bewerken");
					Add("Icon","Icoon");
					Add("Camera","Camera");
					Add("Album","Album");
					Add("Title","Titel");
					// Dutch moves the slot to the front: "{0} kiezen". "Foto" gives "Foto kiezen",
					// while the key would give "Select Foto".
					Add("Select {0}","{0} kiezen");
					Add("Are you sure you want to remove the image?","Weet u zeker dat u de afbeelding wilt verwijderen?");
					Add("example@email.com","voorbeeld@email.com");
					Add("username","gebruikersnaam");
					Add("Font","Lettertype");
					Add("Colors","Kleuren");
					Add("Empty","Leeg");
					Add("Background","Achtergrond");
					Add("Connected to {0}.","Verbonden met facebook account {0}.");
					Add("No account found for user {0}.","Het account {0} bestaat niet.");
					// Two slots side by side, kept together and in order in the Dutch value. If
					// {0} is "de databron" and {1} is "X", the text reads "Weet u zeker dat u de
					// databron X wilt verwijderen?".
					Add("Are you sure you want to delete {0} {1}?","Weet u zeker dat u {0} {1} wilt verwijderen?");
					// The article is part of the translated phrase, because Dutch uses "de" for
					// this noun and "het" for "the block" on the next line. A caller therefore
					// gets the right article together with the noun.
					Add("the datasource","de databron");
					Add("the block","het blok");
					Add("Simulator","Simulator");
					Add("Designer","Designer");
					Add("Applications","Applicaties");
					Add("Application","Applicatie");
					Add("Authorisation failed","Authorisatie mislukt");
					Add("No calendar or invalid authorisation","Geen agenda of onjuist geauthoriseerd");
					// First of two "Apply" calls in this block. The second, further down, passes
					// the same key with the same value "Toepassen", so the Dutch text is the same
					// whichever call's value Add keeps.
					Add("Apply","Toepassen");
					Add("Instagram account","Instagram account");
					Add("My apps","Mijn apps");
					Add("Failed to send mail","Verzenden mislukt");
					Add("No mailaccount","Geen mailaccount");
					Add("No mailaccount is found on your device.","Er is geen mailaccount ingesteld.");
					Add("Unable to send mail.","Mail versturen is mislukt.");
					Add("Send a mail","Verstuur een e-mail");
					Add("Start application","Applicatie starten");
					Add("Place on homescreen","Plaats op startscherm");
					Add("Failed to send content.","Verzenden item mislukt.");
					Add("Your YouTube has not been linked.","Uw YouTube account is nog niet gelinked.");
					Add("Pick widget","Blok keuze");
					Add("Add widget","Blok toevoegen");
					Add("Add datasource","Databron toevoegen");
					Add("Datasource","Databron");
					Add("Datasources","Databronnen");
					Add("Instagram","Instagram");
					Add("Connect to Instagram.","Verbinden met Instagram.");
					Add("The widget needs a valid name.","Widget moet een geldige naam hebben.");
					Add("A datasource needs a valid name.","Datasource moet een geldige naam hebben.");
					Add("A control needs a valid name.","DWControl moet een geldige naam hebben.");
					Add("Explanation","Uitleg");
					Add("Settings","Instellingen");
					Add("Unknown app code","Onbekende appcode");
					Add("App code","Appcode");
					Add("An update of the application was downloaded.","Er is een update van de applicatie gedownload.");
					Add("Restart application","Herstart applicatie");
					Add("Application changed","Applicatie aangepast");
					Add("The application has changed","De applicatie is aangepast.");
					Add("Reload","Verversen");
					Add("Close","Afsluiten");
					Add("views","weergaven");
					Add("Not now","Niet nu");
					Add("Search...","Zoeken...");
					Add("Search","Zoeken");
					Add("Loading preview...","Preview laden...");
					Add("Tap the icon to refresh your preview.","Klik op het icoon om te verversen.");
					Add("Log out","Uitloggen");
					Add("Logged out.","U bent uitgelogd.");
					Add("Password","Wachtwoord");
					// The key holds a C# "\n" newline escape between its two slots, so it is a
					// two-line string. The value puts "\n" at the same point and adds a space
					// before it. This block has no separate "Installed apps: {0}" or "Storage
					// used: {1}" keys, which several other blocks add alongside the combined key.
					Add("Installed apps: {0}\nStorage used: {1}","Aantal geïnstalleerde applicaties: {0} \nTotal in beslag genomen ruimte: {1}");
					Add("No account yet?","Heb je nog geen inlogaccount?");
					Add("Visit www.pelvedor.com. Create your own app and register for an account. You can view and design your app via this PelveDor app.","Ga dan naar www.pelvedor.com. Hier maak je in een handomdraai je eigen app en kun je je registreren. Via deze PelveDor app kun je vervolgens je eigen app eenvoudig zelf bekijken en onderhouden.");
					Add("A newer version is available. Would you like to update?","Er is een update beschikbaar. Wil je updaten?");
					Add("A newer version is available. Would you like to download it now?","Er is een update beschikbaar, wilt u deze update nu downloaden?");
					Add("Download now","Nu downloaden");
					Add("Update","Updaten");
					Add("Update available","Update beschikbaar");
					Add("The application is invalid. Failed to activate.","De applicatie is ongeldig. Failed to activatie application.");
					Add("The application is invalid. (visual root is null)","De applicatie is ongeldig. (visual root is null)");
					Add("Invalid application root","Ongeldige applicatie root");
					Add("No main menu defined.","Er is geen hoofdmenu gedefinieerd.");
					Add("Datasource not set.","Datasource propertie niet gezet.");
					Add("No valid applicationitem.","Geen geldig application item gezet");
					Add("Connect with Facebook","Verbinden met Facebook");
					Add("Connect with Instagram","Verbinden met Instagram");
					Add("Account name", "Accountnaam");
					Add("Connected with Facebook","Verbonden met Facebook");
					Add("Connected with Instagram","Verbonden met Instagram");
					Add("Could not connect with the facebook account {0}","Kon geen verbinding maken met het account {0}.");
					Add("No username given for Instagram.","Geen Instagram username opgegeven.");
					Add("Version","Versie");
					Add("Version: {0}","Versie: {0}");
					Add("Select region","Selecteer regio");
					Add("No title","Deze foto heeft geen titel.");
					Add("No data available","Er zijn geen gegevens.");
					Add("Installed apps","Geïnstalleerde apps");
					Add("A question from {0}","Vraag vanuit de app {0}");
					Add("Info","Info");
					// This Dutch key is a short form with no list of platforms. The other blocks
					// carry longer keys that name the platforms, and those are different strings
					// that get no Dutch value here.
					Add("Build your own app without programming on www.pelvedor.com.", "Bouw zonder programmeerkennis je eigen app op www.pelvedor.com.");
					Add("See how your PelveDor app looks on a real iPhone. Test your content and design before your app gets published.", "Bekijk hoe je PelveDor-app eruit ziet op een echte iPhone. Test je content en design voordat je app wordt gepubliceerd.");
					Add("Share via Twitter","Deel via Twitter");
					Add("Share via Facebook","Deel via Facebook");
					Add("Share via Mail","Deel via mail");
					Add("Rate on {0}","Beoordeel in {0}");
					Add("Mail a link","Mail een link");
					Add("Rate in Appstore","Beoordeel in App Store");
					Add("Rate in Google Play","Beoordeel in Google Play");
					// The "|" is literal text in both key and value. Only the slot after "Versie"
					// varies, and "3.1" gives "Powered by ... | Versie 3.1".
					Add("Powered by PelveDor | Version {0}", "Powered by PelveDor | Versie {0}");
					Add("Login","Inloggen");
					Add("Subscribe","Abonneer");
					Add("Subscribed","Geabonneerd");
					Add("Failed to send E-mail, no valid setup for the iOS mail client found","Kon e-mail niet versturen, heeft u wel een e-mailclient ingesteld?");
					Add("Remember me","Wachtwoord onthouden");
						Add("Test your new app","Test je nieuwe app");
						Add("Retweeted by {0}","Geretweet door {0}");
						Add("Failed to start navigation","Kan navigatie niet starten");
						Add("Event not found","Event niet gevonden");
						Add("Enter your new app code","Voer je nieuwe appcode in");
						Add("person likes this", "persoon vind dit leuk");
						Add("likes", "vind-ik-leuks");
						Add("Likes", "Vind-ik-leuks");
						Add("Install a new application","Nieuwe applicatie installeren");
						Add("The application is refreshing.","De applicatie wordt ververst.");
						Add("The application is restarting.","De applicatie wordt nu herstart.");
						Add("The entered password is incorrect.","Het ingevulde wachtwoord is onjuist.");
						Add("Drawingversion","Tekeningversie");
						// Unlike the numbered {0} slots, tokens such as {AppUrl} and {App.Name}
						// hold a name between the braces. Each value copies these tokens character
						// for character. The two spaces after "Hi," are part of the key, so the
						// key must be matched with that exact spacing.
						Add("Hi,  Check out this app. Click the url to download the app: {AppUrl}", "Hi,  Check out this app. Click the url to download the app: {AppUrl}");
						Add("App for the smartphone: {App.Name}", "App voor de smartphone: {App.Name}");
						// The "<br><br>" tags are kept in both key and value, so the text still
						// renders with its line breaks wherever it is shown as HTML.
						Add("Hi, <br><br> Check out this app. Click the url to download the app: {AppUrl}", "Hoi, <br><br> Ik heb een mooie app gedownload. Download deze app op: {AppUrl}");
						Add("I'm using the cool app: {App.Name}", "Ik gebruik de leuke app {App.Name}");
						Add("Access denied","Toegang geweigerd.");
						Add("There are no articles.","Er zijn geen artikelen.");
						Add("There is no music.","Er is geen muziek.");
						Add("There are no photos.","Er zijn geen foto's.");
						Add("There are no videos.","Er zijn geen video's.");
						Add("There are no tracks.","Er zijn geen tracks.");
						Add("There are no events to display.","Er zijn geen evenementen om te tonen.");
						Add("No tweets using this buzzword have been found.","Er zijn geen tweets gevonden met dit buzzword.");
						Add("There are no push messages.","Er zijn geen pushberichten.");
						Add("There are no tweets.","Er zijn geen tweets.");
						Add("There are no albums.","Er zijn geen albums.");
						Add("There are no locations.","Er zijn geen locaties.");
						Add("There are no messages.","Er zijn geen berichten.");
						Add("There are no urls.","Er zijn geen urls...");
						Add("Password or username is missing...","Wachtwoord of gebruikersnaam niet ingevuld...");
						Add("No searchfield","Geen zoekveld");
						// This block carries only the key spelled "shaduwing". The de, fr, it and
						// pt blocks carry it too and also add a key spelled "shadowing". The two
						// spellings are different strings, so each needs its own pair.
						Add("Your phone is now shaduwing.","Je telefoon schaduwt nu de designer.");
						Add("The connection was lost.","De verbinding is verbroken.");
						Add("This invitation {0} is not valid.","De uitnodiging {0} is niet bekend.");
						Add("Waiting for designer.","Wacht op designer.");
						Add("Connecting","Verbinden");
						Add("No facebook account","Geen facebook account");
						Add("Don't show hint next time","Hint niet meer tonen");
						Add("Press here to reload the app.","Klik hier om de app te verversen.");
						Add("This application has expired","This application has expired");
						Add("This app is built with PelveDor.com", "Deze app is gebouwd met PelveDor.com");
						Add("This app is built with", "Deze app is gebouwd met");
						Add("Do you want to close the application?", "Wilt u de applicatie afsluiten?");
						Add ("The identity of the server could not be verified, would you like to open the page in Safari?", "De identiteit van de server kan niet worden geverifieerd, wilt u de pagina openen in Safari?");
						Add ("Cannot verify server identity", "Server identiteit kan niet worden geverifieerd");
						// The key uses {2} twice, plus {0}, {1} and {3}. The Dutch value keeps all
						// four indexes and also repeats {2}, so one argument fills both "{2} App"
						// spots.
						Add ("Hi,<br/> I just found: <br/><br/><strong>{0}</strong><br/> {1} from the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Hoi,<br/>Ik vond zojuist: <br/><br/><strong>{0}</strong><br/> {1} in de {2} App en dacht dat je hieraan ook plezier kunt beleven. Download de {2} app uit de {3}");
						Add ("Hi,<br/>I just found this info: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Hoi,<br/>Ik vond zojuist deze info: <br/><br/><strong>{0}</strong><br/><br/> in de {1} App en dacht dat deze interessant voor je kan zijn. Download de {1} app uit de {2}");
						Add ("Hi,<br/>I just found this feed: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Hoi,<br/>Ik vond zojuist deze feed: <br/><br/><strong>{0}</strong><br/><br/> in de {1} App en dacht dat deze interessant voor je kan zijn. Download de {1} app uit de {2}");
						// This key and value use only {2} and {3}, with no {0} or {1}. In .NET
						// composite formatting the argument list must still reach index 3, so at
						// least four arguments are needed even though the first two never appear.
						Add ("Hi, <br/> I just found this picture within the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Hoi,<br/>Ik vond zojuist deze leuke foto in de {2} App en dacht dat je hieraan ook plezier kunt beleven. Download de {2} app uit de {3}");
						Add ("I found this in the {App.Name} App", "Ik vond dit in de {App.Name} App");
						Add ("I found this feed: '{0}' in the {1} App", "Ik vond de feed: '{0}' in de {1} App");
						// The single quotes around the three slots are ordinary characters.
						// Composite formatting treats only braces specially, so "A", "B" and "C"
						// give "Ik vond deze 'A - B - C' in de {3} App" with the quotes intact.
						Add ("I found this '{0} - {1} - {2}' in the {3} App", "Ik vond deze '{0} - {1} - {2}' in de {3} App");
						Add ("I found this picture within the {0} App", "Ik vond deze foto in de {0} App");
						// Four podcast and listening keys differ by the word "podcast" and by ":
						// {2}" against ". Download this app on {2}". Each exact variant needs its
						// own pair, and the Dutch values follow the same split.
						Add ("I'm listening to the podcast {0} with the {1} app: {2}", "Ik luister naar de podcast {0} met de {1} app: {2}");
						Add ("I'm listening to {0} with the {1} app: {2}", "Ik luister naar {0} met de {1} app: {2}");
						Add ("I'm listening to the podcast {0} with the {1} app. Download this app on {2}", "Ik luister naar de podcast {0} met de {1} app. Download deze app op {2}");
						Add ("I'm listening to {0} with the {1} app. Download this app on {2}", "Ik luister naar {0} met de {1} app. Download deze app op {2}");
						Add ("I found this info: '{0}' within the {1} App", "Ik vond deze info: '{0}' in de {1} App");
						Add ("I found this feed: '{0}' within the {1} App", "Ik vond deze feed: '{0}' in de {1} App");
						Add("This is a required field.", "Dit is een verplicht veld.");
						Add("Not a valid email address.","Dit is geen geldig E-mail adres");
						Add("No image selected.", "Selecteer een foto.");
						Add("Some required fields are missing.", "Niet alle verplichte velden zijn ingevuld.");
						Add("The url is invalid.", "De URL is niet geldig.");
						Add("Please describe the issue of your problem here...", "Omschrijf je probleem hier...");
						Add("The requested page could not be opened.", "De opgevraagde pagina kan niet worden geopend.");
						Add("Share this video via...", "Deel deze video via...");
						Add("Share this photo via...", "Deel deze foto via...");
						Add("Check out this video!", "Bekijk deze video!");
						Add("Connect?","Verbinden?");
						Add("Album not found","Album niet gevonden");
						Add("Buzz","Buzz");
						Add("Disc {0}","Disc {0}");
						Add("(Empty)","(Leeg)");
						Add("Delete application?","Applicatie verwijderen?");
						// The Dutch value adds "de applicatie" before the slot, which the key does
						// not have. The caller still passes only the name: "X" gives "Weet u zeker
						// dat u de applicatie X wilt verwijderen?".
						Add("Are you sure you want to delete {0}?","Weet u zeker dat u de applicatie {0} wilt verwijderen?");
						Add("Application not started","Applicatie niet gestart");
						Add("An update is available, the application will restart.","Er is een update beschikbaar, de applicatie wordt nu herstart.");
						Add("Please fill out all fields.","Vul alle velden in.");
						Add("We're sorry. LiveView requires WiFi.","Het spijt ons. LiveView vereist WiFi.");
						Add("Disconnect from designer?","Verbinding met designer verbreken?");
						Add("Low disk space","Beperkte schijfruimte");
						Add("The amount of disk space avilable is low. This can prevent images from being displayed.","De hoeveelheid beschikbare schijfruimte is beperkt. Dit kan er voor zorgen dat afbeeldingen niet kunnen worden getoond.");
						Add("No buzzwords have been specified.","Er zijn geen buzzwords opgegeven.");
					Add("Refresh","Verversen");
					// The Dutch list has this "refresh your app" hint key. The es, de and ca
					// blocks instead carry "Press the title to return to the app list". These are
					// different strings, so each block answers only the key it lists.
					Add("Press the title to refresh your app","Druk op de titel om de app te verversen");
						Add("Show this help screen","Toon deze hulp");
						Add("After login you are able to view your app. Have fun!","Na het inloggen kun je je app bekijken. Veel plezier!");
						Add("App overview","App overzicht");
						Add("Own","Eigen");
						Add("Invited","Gedeeld");
						Add("Demo","Demo");
						Add("Published","Live");
						Add("Please enter the password","Voer het wachtwoord in");
						Add("Incorrect password","Ongeldig wachtwoord");
					Add("The password is incorrect.","Het wachtwoord is ongeldig.");
					Add("Sorry, we didn't recognize that...","Dit is niet de juiste QR Code...");
					Add("Target location","Doel locatie");
					Add("Information","Informatie");
					Add("Profile","Profiel");
					Add("Not logged in","Niet ingelogd");
					Add("Logout","Uitloggen");
					Add("Reset all settings...","Reset alle instellingen...");
					Add("Are you sure you want to reset all of your settings?","Weet u zeker dat u alle instellingen wilt resetten?");
					// The quotes around the slot are literal. "Admin" gives "Wijzig userlevel naar
					// 'Admin'".
					Add("Change userlevel to '{0}'","Wijzig userlevel naar '{0}'");
					Add("Log","Log");
					Add("Mail log","Mail log");
					Add("Technical information","Technische informatie");
					Add("Images","Afbeeldingen");
					Add("Data","Data");
					Add("Global","Global");
					Add("Clear","Wis");
					Add("Disk cache","Disk cache");
						Add("Register","Registreer");
						// Repeats the earlier "Apply" call with the same key and value, so the
						// Dutch text for "Apply" is "Toepassen" either way.
						Add("Apply","Toepassen");
						Add("Default","Standaard");
						Add("Font size","Lettergrootte");
						Add("Analytics","Analytics");
						Add("Push messages","Pushberichten");
						Add("General","Algemeen");
						Add("Authorization","Autorisatie");
					// Second "Accounts" call in this block, again with the value "Accounts", so
					// repeating it leaves the Dutch text unchanged.
					Add("Accounts","Accounts");
					Add("Administration","Administratie");
					Add("Authorize devices","Autoriseer");
					Add("Requests","Verzoeken");
					Add("Granted","Toegekend");
						Add("It looks like you are using an old password to access your account. You will have to enter your password again to continue.","Het lijkt er op dat u een oud wachtwoord gebruikt, voer uw wachtwoord opnieuw in om door te gaan.");
						Add("We are sorry but...","Het spijt ons, maar...");
						Add("This account is private.","Dit account is privé.");
						Add("Show welcome screen","Toon welkomst scherm");
						Add("Terms and conditions","Algemene voorwaarden");
						Add("Complete registration","Registratie afronden");
						Add("You need to accept our terms and conditions before you can continue.","U moet de algemene voorwaarden accepteren voordat u door kunt gaan.");
						Add("Please fill out both your name and your email address.","Voer alstublieft uw naam en e-mail adres in.");
						// Second of three "Register" calls in this block. All three pass
						// "Registreer", so the text for this key is the same whichever call's
						// value is kept.
						Add("Register","Registreer");
						Add("<p>Please fill out the fields below to register yourself.</p>","<p>Vul de onderstaande velden in om uzelf te registreren.</p>");
						Add("Customer info","Klant informatie");
						Add("Registration","Registratie");
						// This key and the next differ only in their last words, "customer card"
						// against "account", yet they get the same Dutch sentence. Either English
						// wording therefore leads to one translation.
						Add("<p>We've just sent you an email with a confirmation code. Please enter that confirmation code below to activate your customer card.</p>","<p>Wij hebben u net een e-mail gestuurd met daarin een bevestigingscode. Voer die bevestigingscode hieronder in om verder te gaan.</p>");
						Add("<p>We've just sent you an email with a confirmation code. Please enter that confirmation code below to activate your account.</p>", "<p>Wij hebben u net een e-mail gestuurd met daarin een bevestigingscode. Voer die bevestigingscode hieronder in om verder te gaan.</p>");
						Add("Sorry, something went wrong","Sorry, daar ging iets mis");
						Add("Something went wrong while trying to redeem this reward.","Er is iets mis gegaan tijdens het verzilveren van de beloning.");
						Add("Reward redeemed","Beloning verzilverd");
						Add("The reward has been redeemed and the points have been deducted from the customer's account.","De beloning is verzilverd en de punten zijn van het account van de klant afgetrokken.");
						Add("We couldn't get the information about this customer.","We konden geen informatie ophalen over deze klant.");
						Add("There are no rewards available at this moment.","Er zijn op dit moment geen spaaracties.");
						Add("We weren't able to retreive the customer information, maybe you are offline?","We konden geen informatie ophalen over deze klant, kan het zijn dat u offline bent?");
						Add("The points couldn't be assigned to the customer, but we will keep trying to assign the points.","Op dit moment kunnen de punten niet worden toegekend aan deze klant, maar we blijven het proberen.");
						// The Dutch value names {1} before {0}. Composite formatting fills slots
						// by index, not by position, so the order can change freely. With {0} =
						// "C1" and {1} = "10 Punten", the text reads "U heeft 10 Punten toegekend
						// aan het account van C1.".
						Add("You've rewarded {0} with {1}.","U heeft {1} toegekend aan het account van {0}.");
						// "Point" and "Points" are separate singular and plural keys with no slot.
						// The caller chooses which form to request.
						Add("Point","Punt");
						Add("Points","Punten");
						Add("The authorization level could not be assigned to this user.","Het nieuwe autorisatie niveau kon niet worden toegekend aan deze gebruiker.");
						Add("You've changed the authorization of {0} to {1}.","U heeft het autorisatie niveau van {0} veranderd naar {1}.");
						// Second "Administration" call in this block, again passing
						// "Administratie".
						Add("Administration","Administratie");
						Add("Please enter the confirmation code","Voer uw bevestigingscode in");
						Add("Please enter your name","Voer uw naam in");
						Add("Please enter your email address","Voer uw e-mailadres in");
						Add("I accept the terms and conditions","Ik accepteer de algemene voorwaarden");
						Add("Redeem","Verzilveren");
						Add("Assign points","Punten toekennen");
						Add("Confirm","Bevestig");
						Add("No items to checkout","Geen artikelen om af te rekenen");
					Add("Checkout with PayPal","Afrekenen met PayPal");
					Add("Not available in a simulator.","Niet beschikbaar in een simulator,");
						Add("Thank you, your registration is complete and we have created a customer card for you.","De registratie is voltooid, uw klantenkaart is aangemaakt.");
						Add("Your registration is complete.","De registratie is voltooid.");
						Add("Please select your gender","Voer uw geslacht in");
						Add("Please select your age","Voer uw leeftijd in");
						Add("Male","Man");
						Add("Female","Vrouw");
						Add("Unable to read posts from this facebook account, access to this account might be restricted.","Het facebook account kan niet uitgelezen worden, mogelijk is het account afgeschermd.");
						Add("Did you forget something?","Er gaat iets niet helemaal goed");
						Add("We need permission to add contacts to your contact list. You can do so via Settings > Privacy > Contacts","Om een contactpersoon toe te kunnen voegen hebben we toegang nodig tot uw contactpersonen. Dit kunt u toestaan via Instellingen > Privicy > Contacten");
						Add("We can't access your contacts because this has been restricted.","We kunnen geen contactpersoon toevoegen omdat de toegang tot uw contactpersonen is beperkt");
						// Two similar contact keys: the first takes two slots, likely a first and
						// last name, and the second takes one count. Both Dutch values keep their
						// slots in the same order as the keys.
						Add("Added {0} {1} to your contact list.","{0} {1} is toegevoegd aan uw contacten.");
						Add("Added {0} contact(s) to your contact list","{0} contact(en) zijn toegevoegd aan uw contact lijst.");
						Add("Expires","Vervalt op");
						Add("We will keep trying to deliver your message.","We blijven proberen uw bericht te bezorgen.");
						Add("We couldn't deliver your message","We kunnen uw bericht niet verzenden");
						Add("Next","Volgende");
						Add("Previous","Vorige");
						Add("This field is required","Dit veld is verplicht");
						// Repeats an earlier "Your registration is complete." call with the same
						// value, "De registratie is voltooid.".
						Add("Your registration is complete.","De registratie is voltooid.");
						// Repeats an earlier "Please select your age" call with the same value,
						// "Voer uw leeftijd in".
						Add("Please select your age","Voer uw leeftijd in");
						Add("This screen could not be read, please update your version of the previewer.","Om dit scherm te kunnen tonen is een nieuwe versie van de previewer vereist.");
						Add("LiveView","LiveView");
						Add("On Air","On Air");
						Add("When would you like to send your push message?","Wanneer moet uw bericht worden verstuurd?");
						Add("Immediately","Direct");
						Add("Export","Exporteren");
						Add("Export QRCode scan history","Export QRCode scan historie");
						Add("Scanner","scanner");
						Add("Card","Kaart");
						Add("Add points","Voeg punten toe");
						Add("Remove points","Verwijder punten");
						Add("Send push message","Verstuur bericht");
						Add("We couldn't send you the export of the registered users. Please contact a supervisor.","Het versturen van de lijst met geregistreerde gebruikers is mislukt, neem a.u.b. contact op met uw supervisor.");
						Add("Do you want to continue?","Wilt u doorgaan?");
						// The slot sits inside literal single quotes, and the Dutch value keeps
						// those quotes around it. "a@b" gives "...te versturen naar 'a@b'.".
						Add("You are about to request an export of all the registerd users of your app. The export will be send to '{0}'","U staat op het punt om de lijst van geregistreerde gebruikers te versturen naar '{0}'.");
						Add("You will soon receive the requested export in your inbox.","De lijst met gebruikers wordt verzonden naar uw E-mail adres");
						Add("There haven't been any transactions yet.","Er zijn nog geen transacties geweest.");
						Add("This block has not been implemented for this platform.","Dit blok is nog niet gebouwd voor dit platform.");
						Add("This block has not been configured correctly.","Dit blok is niet goed geconfigureerd.");
						// Third "Register" call in this block, again with "Registreer".
						Add("Register","Registreer");
						Add("You've upgraded your app to authorization level {0}","Je app is geupgrade naar {0} rechten.");
						Add("You need to register before you can proceed.","Hiervoor moet je jezelf registreren.");
						Add("We couldn't send your message","Het bericht kon niet verstuurd worden");
						Add("Your message has been sent.","Uw bericht is verstuurd.");
						Add("App account","App account");
						Add("Security warning","Beveiligingswaarschuwing");
						Add("Continue","Doorgaan");
						Add("There are problems with the security certificate for this site.","Er zijn problemen met het beveilingscertificaat van deze website.");
						Add("It looks like you didn't configure any mail accounts.","Er zijn geen mail accounts geconfigureerd.");
						Add("You like this","Vind ik leuk");
						Add("Please select the image you want to use","Selecteer de afbeelding die u wilt gebruiken");
						Add("Please select an image","Selecteer een afbeelding");
						Add("Choose from library","Kies uit bibliotheek");
						Add("Select one or more categories that you find interesting and would like to receive notifications about.","Selecteer een of meerdere categorieën die u interessant vindt en waarover u notificaties wilt ontvangen.");
						Add("There are no additional subscriptions available","Er zijn geen aanvullende categorieën beschikbaar");
						Add("Dismiss","Sluiten");
						Add("Enabled","Ingeschakeld");
						Add("We couldn't enable push notification, maybe you are offline or you might not have allowed this app to send push notifications.","Push berichten konden niet worden ingeschakeld. Controleer of u online bent en of u deze app toestemming heeft gegeven voor het versturen van push berichten.");
						Add("We couldn't disable push notification, maybe you are offline or we are experiencing some technical problems.","Push berichten konden niet worden uitgeschakeld. Controleer of u online bent.");
						Add("Subscriptions", "Categorieën");
						Add("We'd like to send you push notifications based on your location.","U kunt push berichten ontvangen gebaseerd op uw locatie.");
						// The slot opens the sentence in both key and value. "X" gives "X wil u
						// push berichten sturen gebaseerd op uw locatie.".
						Add("{0} wants to send you push notifications based on your location.","{0} wil u push berichten sturen gebaseerd op uw locatie.");
						Add("Enable notifications","Schakel notificaties in");
						Add("Email address","Email adres");
				Add("Please login or register as a new customer to use the loyalty card","Log in of registreer uzelf als een nieuwe klant om de klantenkaart te kunnen gebruiken");
				Add("Maybe you are offline or we are having some technical issues...","Mogelijk bent u offline of zijn er technische problemen...");
						Add("Maybe you are offline or we are experiencing some technical difficulties.","Mogelijk bent u offline of zijn er technische problemen...");
						Add("You need to login before you can use chat","U dient eerst in te loggen voordat u chat kunt gebruiken.");
					Add("Press the title bar to refresh your app or see how it looks on an iPhone","Klik op de titelbalk om je app te verversen of om te kijken hoe het er uit ziet op een iPhone");
				Add("Your shopping cart is empty","Je winkelwagen is leeg");
						Add("No apps have been shared with you yet.","Er zijn geen apps met u gedeeld.");
						Add("No apps.","Geen apps.");
						Add("No results found.","Geen resultaten gevonden.");
						// Second "username" call in this block, again with "gebruikersnaam".
						Add("username","gebruikersnaam");
						Add("password","wachtwoord");
					Add("PelveDor support","PelveDor support");
				Add("You can use this previewer to view the apps you build with PelveDor","Deze app previewer kunt u gebruiken om apps mee te openen die u gemaakt heeft met PelveDor");
				// The three bullet lines are joined by {0}, which appears three times in both key
				// and value. One argument fills all three places, so passing a newline string
				// turns the text into a three-line list.
				Add("- Design and build your own native apps. No programming necessary.{0}- Watch it live and test it on your smartphone.{0}- It's free to build. Pay when we publish it in the app stores.", "- Ontwerp en bouw je eigen native apps zonder programmeerkennis.{0}- Bekijk het live en test het op uw smartphone.{0}- Het bouwen is volledig gratis, betaal pas bij het publiceren in de stores.");
						Add("Your account has been suspended.","Uw account is geblokkeerd.");
						Add("Could not change your password","Uw wachtwoord kon niet worden gewijzigd");
						Add("Something went wrong while changing your password.","Er is iets fout gegaan tijdens het wijzigen van uw wachtwoord.");
						Add("The new passwords don't match.","De nieuwe wachtwoorden komen niet overeen.");
						Add("Let me try that again","Opnieuw proberen");
						Add("Please fill out all the fields","U heeft niet alle velden ingevuld");
						// Repeats the "The new passwords don't match." pair given a few lines
						// earlier, with the same Dutch value.
						Add("The new passwords don't match.","De nieuwe wachtwoorden komen niet overeen.");
						Add("Your password has been reset","Uw wachtwoord is opnieuw ingesteld");
						Add("We've sent you an email with a new temporary password.","Wij hebben u een email gestuurd met uw tijdelijke wachtwoord.");
						Add("We couldn't reset your password.","Uw wachtwoord kon niet opnieuw worden ingesteld.");
						Add("Forgot my password","Wachtwoord vergeten");
						Add("Save event","Opslaan");
						Add("Alright","Oke");
						Add("You will no longer receive our newsletters.","U zult onze nieuwsbrieven niet langer ontvangen.");
						Add("We couldn't complete your unsubscription, please try again later.","Wij konden uw verzoek om u af te melden van onze nieuwsbrief niet verwerken. Probeer het later opnieuw.");
						Add("Thank you","Dankjewel");
						Add("You will now receive our newsletters.","U zult vanaf nu onze nieuwsbrieven ontvangen.");
						Add("We couldn't complete your subscription, please try again later.","Wij konden uw verzoek oim u aan te melden voor onze nieuwsbrief niet verwerken. Probeer het later opnieuw.");
						Add("<p>You have been subscribed to our newsletter with the email address <strong>{0}</strong>.</p>","U heeft zich aangemeld voor onze nieuwsbrieven met het emailadres <strong>{0}</strong>.");
						// Second "My apps" call in this block, with the same value "Mijn apps".
						Add("My apps","Mijn apps");
						Add("Are you offline?","Bent u offline?");
						// The key contains two "\r\n" carriage-return and line-feed escapes, which
						// leave a blank line between the sentences. The Dutch value has the same
						// two pairs at the same point. Since these escapes are part of the key,
						// the same sentence with plain "\n" breaks would be a different string.
						Add("Oops we ran into an error, maybe you are offline?\r\n\r\nShould we retry once you get back online?","Er is iets mis gegaan, mogelijk bent u offline.\r\n\r\nWilt u het opnieuw proberen zodra u weer online bent?");
						Add("Retry later","Probeer opnieuw");
						Add("There are no tracks","Er zijn geen tracks");
						Add("Login with your account or create a new one.", "Login met je account of maak een nieuw account.");
						Add("Sign in or Register", "Login of Registreer");
						Add("First name", "Voornaam");
						Add("Last name", "Achternaam");
						Add("E-mail address", "E-mailadres");
						Add("Company name", "Bedrijfsnaam");
						Add("Optional","Optioneel");
						Add("Pickup or delivery?", "Ophalen of Bezorgen");
						Add("Pickup", "Ophalen");
						Add("Delivery", "Bezorgen");
						Add("Make your selection", "Maak een keuze");
						// Repeats the "Address" key passed near the top of this block, with the
						// same value "Adres".
						Add("Address", "Adres");
						Add("Line 1", "Regel 1");
						Add("Line 2", "Regel 2");
						Add("Postal code", "Postcode");
						Add("City", "Stad");
						Add("Country", "Land");
						Add("Use contact address", "Gebruik contact adres");
						Add("Other address", "Alternatief adres");
						Add("Notes", "Opmerkingen");
						Add("Submit", "Verstuur");
						Add("Please enter all the required fields.", "Vul alle velden in");
						Add("Total", "Totaal");
					// Returning here ends the method once Dutch has matched. Without it, control
					// would still reach the later tests, but each one compares the unchanged
					// langCode with a different literal, so none could match. The return only
					// skips those comparisons.
					return;
				}
				
				// Spanish block. It opens with an "en" key and ends with cart and route keys. Its
				// registration and loyalty texts stop sooner than the Dutch list, so keys such as
				// "Confirm" get no Spanish value here.
				if(langCode == "es") {
					// The two-letter "en" key is given the Spanish language code "es". The fr, pt
					// and ca blocks do the same with their own codes.
					Add("en","es");
					Add("at","a");
					Add("now","ahora");
					Add("{0}s","{0}s");
					Add("{0}m","{0}m");
					Add("{0}h","{0}h");
					Add("{0}d","{0}d");
					// The culture name here is "es-ES". The "en-Us" key has the same casing as in
					// the other blocks.
					Add("en-Us","es-ES");
					Add("MM'/'dd'/'yyyy","d-MM-yyyy");
					Add("ddd d MMMM yyyy","ddd d MMMM yyyy");
					Add("d MMMM yyyy","d MMMM yyyy");
					Add("d MMMM","d MMMM");
					Add("MMM","MMM");
					Add("mm:ss.fff","mm:ss.fff");
					Add("h:mm tt","HH:mm");
					Add("date","fecha");
					Add("time","hora");
					// Spanish puts "Hace" before the number. "1 minute ago" is fixed, and with 5
					// in the slot the plural key gives "Hace 5 minutos".
					Add("1 minute ago","Hace 1 minuto");
					Add("{0} minutes ago","Hace {0} minutos");
					// The singular hour key gets a value ending in "hora(s)". Whatever number the
					// caller passes reads "Hace 2 hora(s)", while the plural key on the next line
					// gives "Hace 2 horas".
					Add("{0} hour ago","Hace {0} hora(s)");
					Add("{0} hours ago","Hace {0} horas");
					// With "14:05" in the slot the value reads "Ayer a 14:05". Note that "at" on
					// its own maps to "a" near the top of this block.
					Add("Yesterday at {0}","Ayer a {0}");
					Add("{0} day ago","Hace {0} día");
					Add("{0} days ago","Hace {0} días");
					Add("{0} week ago","Hace {0} semana");
					Add("{0} weeks ago","Hace {0} semanas");
					Add("{0} month ago","Hace {0} mes");
					Add("{0} months ago","Hace {0} meses");
					Add("Today","Hoy");
					Add("Yesterday","Ayer");
					Add("The day before yesterday","Anteayer");
					Add("is empty","esta vacio");
					Add("1 entry","1 entrada");
					Add("{0:D} entries","{0:D} entradas");
					Add("video","video");
					Add("videos","videos");
					Add("Refreshed","Actualizando");
					Add("PelveDor","PelveDor");
					Add("Preview","Vista preliminar");
					Add("Previewer","");
					Add("Comments","Comentarios");
					Add("{0} talk about this","{0} hablan de esto");
					// The slot moves into the middle of the Spanish sentence. 3 gives "a 3
					// personas les gusta".
					Add("{0} people like this","a {0} personas les gusta");
					Add("Add a comment...","Añadir un comentario ...");
					Add("There are no comments yet.","No hay comentarios todavía.");
					Add("There are no comments.","No hay comentarios.");
					Add("Unable to post comment.","No es posible publicar comentario.");
					Add("Post comment","Enviar un comentario");
					Add("Cancel","Cancelar");
					Add("Done","Completo");
					Add("Upcoming","Próximas");
					Add("Past","Pasado");
					Add("Share this app","Comparta esta app");
					Add("I need support","Necesito apoyo");
					Add("Build with PelveDor","Construido con PelveDor");
					Add("Buy tickets","Comprar entradas");
					Add("BUY TICKET","COMPRAR BOLETO");
					Add("Description","Descripción");
					Add("Event","Evento");
					Add("No events available","No hay eventos disponibles");
					Add("More","Más");
					Add("Share","Compartir");
					Add("Alert","Alerta");
					Add("Delete","Borrar");
					Add("Add","Añadir");
					Add("Show route","Mostrar ruta");
					Add("Back","Atrás");
					Add("Buy","Comprar");
					// The value ends with the single ellipsis character U+2026, while the key ends
					// with three periods. Key and value do not need to share punctuation, and the
					// key still has to be looked up with three periods.
					Add("Loading...","Cargando…");
					Add("Loading..","Cargando ..");
					Add("Loading","Cargando");
					Add("pictures","Fotos");
					Add("Would you like to open the Maps application to view this route?","¿Te gustaría abrir la aplicación Mapas para ver esta ruta?");
					Add("Connection error","Error de conexión");
					Add("Pull down","Despliegue del menú");
					Add("Release to refresh","Suelta para actualizar");
					Add("Last update: {0}","Última actualización: {0}");
					Add("Retrieving timeline...","Recuperando biografía ...");
					Add("Follow","Seguir");
					Add("Tweet","Tweet");
					Add("Tweets","Tweets");
					Add("Followers","Seguidores");
					Add("Send","Enviar");
					Add("My Likes","Mis gustos");
					Add("All","Todos");
					Add("Like","Gustar");
					Add("Unlike","Ya no me gusta");
					Add("Photo {0} of {1}","Foto {0} de {1}");
					Add("No photos","No hay fotos");
					Add("You are now logged in to Facebook. Please hit the like button.","Ahora está conectado a Facebook. Por favor, pulsa el botón me gusta.");
					Add("Yes","Sí");
					Add("No","No");
					Add("Phone","Número de telefono");
					Add("Email","Correo electrónico");
					Add("Website","Sitio web");
					Add("Address","Dirección");
					Add("Follow us on","Síguenos en");
					Add("Twitter","");
					Add("Facebook","");
					Add("LinkedIn","");
					Add("Call","Llamar");
					Add("Do you want to call {0}?","¿Quieres llamar a {0}?");
					Add("Do you want to call number {0}?","¿Quieres llamar al número {0}?");
					Add("The call action could not be started.","La acción de llamada no se pudo iniciar.");
					Add("Other","Otro");
					Add("Drawing","Dibujar");
					Add("Deployment","Despliegue");
					Add ("Which Twitter account do you want to use?","¿Cuál cuenta de Twitter quieres usar?");
					Add ("To interact with other users and use features such as follow, retweeting and more, please connect your account.","Para interactuar con otros usuarios y características de uso tales como seguimiento, retweets y más, por favor conecte su cuenta.");
					Add ("Your twitter accounts","Sus cuentas de Twitter");
					Add ("No active Twitter accounts found, in order to use twitter functionality, please add your Twitter account in the Settings menu from your iPhone","No hay cuentas de Twitter activos.  Si quiere utilizar la funcionalidad de Twitter, por favor, agregue su cuenta de Twitter en el menú de configuración de tu iPhone");
					Add("Accounts","Cuentas");
					Add("OK","OK");
					Add("Tweet from {0}","Tweet de {0}");
					Add("ON","Activado");
					Add("OFF","Desactivado");
					Add("required","Obligatorio");
					Add("Notification","Mensaje");
					Add("Map","Mapa");
					Add("List","Lista");
					Add("Coming soon","Próximamente");
					Add("Protected","Protegido");
					Add("Enter a search phrase or username.","Escriba una frase de búsqueda o nombre de usuario.");
					Add("No images matched this query.","No hay imágenes que coincide con esta consulta.");
					Add("Folder","Carpeta");
					Add("No permission to read tweets from the account @{0}.","No tiene permiso para leer los tweets de la cuenta @ {0}.");
					Add("Next >","Siguiente>");
					Add("Voting is not yet allowed.","El voto todavía no es  permitido.");
					Add("Voting is no longer allowed.","La votación ya no es permitido.");
					Add("Vote submission failed.","Sumisión de votos fallado.");
					Add("You have already voted.","Usted ya ha votado.");
					Add("Click here to vote!","Haz clic aquí para votar!");
					// The Spanish value puts spaces on both sides of the slot, unlike the key.
					// Whatever fills {0} is therefore surrounded by spaces in the Spanish text.
					Add("Voting hasn't started yet.{0}Please come back later.","El voto no ha comenzado todavía. {0} Por favor, vuelva más tarde.");
					Add("Voting is closed. You can't vote anymore.","La votación está cerrada. No puede votar más.");
					Add("Your vote could not be processed.","Su voto no pudo ser procesado.");
					Add("The Spotify app is required to play music using Spotify.","La app de Spotify se requiere para tocar música usando Spotify.");
					Add("Retrieving data...","Recuperando datos ...");
					Add("Logged in as:","Conectado como:");
					Add("Logged in as","Conectado como");
					Add("You do not have any applications.","Usted no tiene ninguna aplicación.");
					Add("No internet connection available.","No hay conexión a internet.");
					Add("<html><body><h1>Live view</h1>Go to the design website to make a live connection with this device.</body></html>","<html><body><h1>Live view</h1>Vaya a la página web de diseño para hacer una conexión en directo con este dispositivo.</body></html>");
					Add("Waiting for designer","Esperando diseñador");
					Add("Or login with","O ingresar con");
					Add("LiveView","LiveView");
					Add("Connect","Conectar");
					Add("The connection was closed.","La conexión se ha cerrado.");
					Add("Retrying connection.","Volviendo a intentar la conexión.");
					Add("Start","Iniciar");
					Add("1 other device is waiting.","1 otro dispositivo está esperando.");
					// The Spanish value keeps "{0:D}". With 4 it reads "Hay 4 dispositivos de
					// espera.".
					Add("There are {0:D} devices waiting.","Hay {0:D} dispositivos de espera.");
					Add("Waiting for browser...","Esperando navegador ...");
					Add("Browser connected.","Navegador conectado.");
					Add("Abort","Abortar");
					Add("Unknown invitation.","Invitación Desconocido.");
					Add("Please fill in your e-mail address and password.","Por favor, introduzca su dirección de correo electrónico y contraseña.");
					Add("You can only sign in with Facebook, Twitter or Google+ if you already have an account with www.pelvedor.com.","Sólo puede iniciar sesión con Facebook, Twitter o Google, si usted ya tiene una cuenta con www.pelvedor.com.");
					Add("<html><body><h1>LiveView</h1>Start LiveView in the browser to connect to this phone.</body></html>","<html><body><h1>LiveView</h1>Inicie LiveView en el navegador para conectarse a este teléfono.</body></html>");
					Add("Start LiveView in the browser to connect to this phone.","Inicie LiveView en el navegador para conectarse a este teléfono.");
					Add("You are logged in to multiple browsers. Pick the session you want to connect with.","Usted está conectado a múltiples navegadores. Elija la sesión a que desea conectarse.");
					Add("Session {0}","Sesión {0}");
					Add("Share this track via...","Compartir este canción a través de ...");
					Add("Share this album via...","Compartir este álbum a través de ...");
					Add("Share this site via...","Compartir este sitio a través de ...");
					Add("Browser","Navegador");
					Add("Datasource not available","Origen de datos no está disponible");
					Add("Product not found","Producto no encontrado");
					Add("Price:","Precio:");
					Add("Shipping:","Envío:");
					Add("In store:","En la tienda:");
					Add("Height:","Altura:");
					Add("Width:","Ancho:");
					Add("Depth:","Profundidad:");
					Add("Weight:","Peso:");
					Add("Manufacturer:","Fabricante:");
					Add("No valid category found","No se encontró categoría válida");
					// The Spanish value drops the space between the euro sign and the slot, so
					// "12" gives "Precio: €12", where the Dutch value gives "€ 12".
					Add("Price: € {0}","Precio: €{0}");
					Add("You must answer this question before continuing.","Usted debe contestar esta pregunta antes de continuar.");
					Add("The app is being downloaded.","La aplicación se está descargando.");
					// This block uses the two-word key "Load error". The nl block uses
					// "Loaderror", and de, fr, it, pt and ca carry both. The two spellings are
					// different strings.
					Add("Load error","Error de carga");
					Add("No startpage found in the app.","No se encuentra la página de inicio en esta app.");
					Add("The app could not be loaded.","La aplicación no se pudo cargar.");
					Add("One moment","Un momento");
					Add("Content","Contenido");
					Add("Design","Diseño");
					Add("Dashboard","Tablero");
					Add("ACCOUNT","CUENTA");
					Add("Name","Nombre");
					Add("Library","Biblioteca");
					Add("Do you want to delete this image?","¿Quieres eliminar esta imagen?");
					Add("Your name","Su nombre");
					Add("Your email","Su dirección de correo electrónico");
					Add("Subject","Tema");
					Add("Message","Mensaje");
					Add("The application could not be started.","La aplicación no se pudo iniciar.");
					Add("Application deleted","Aplicación eliminada");
					Add("The application was deleted","La aplicación ha sido eliminada");
					Add("No Google+ account.","No hay cuenta Google+.");
					Add("Invalid Google+ account.","Cuenta inválida Google+.");
					Add("This Google+ account is protected.","Esta cuenta de Google+ está protegida.");
					Add("The account could not be accessed.","La cuenta no se podía acceder.");
					Add("Google+ could not be accessed.","Google+ no se podía acceder.");
					Add("Invalid Google Calendar account.","Cuenta inválida de Google Calendar.");
					Add("The Google Calendar account is protected.","La cuenta de Google Calendar está protegida.");
					Add("Google Calendar could not be accessed.","Google Calendar no se podía acceder.");
					Add("Edit","Editar");
					Add("Icon","Icono");
					Add("Camera","Cámara");
					Add("Album","Álbum");
					Add("Title","Título");
					// The slot stays at the end: "Foto" gives "Seleccione Foto".
					Add("Select {0}","Seleccione {0}");
					Add("Are you sure you want to remove the image?","¿Está seguro que desea eliminar la imagen?");
					Add("example@email.com","ejemplo@correoelectronico.com");
					Add("username","Nombre de usuario");
					Add("Font","fuente");
					Add("Colors","Colores");
					Add("Empty","Vacío");
					Add("Background","Fondo");
					Add("Connected to {0}.","Conectado a {0}.");
					Add("No account found for user {0}.","No existe cuenta para el usuario {0}.");
					// Both slots stay in the key's order. "la fuente de datos" and "X" give "¿Está
					// seguro que desea eliminar la fuente de datos X?".
					Add("Are you sure you want to delete {0} {1}?","¿Está seguro que desea eliminar {0} {1}?");
					Add("the datasource","la fuente de datos");
					Add("the block","el bloque");
					Add("Simulator","Simulador");
					Add("Designer","Diseñador");
					Add("Applications","Aplicaciones");
					Add("Application","Aplicación");
					Add("Authorisation failed","Fallo la autorización");
					Add("No calendar or invalid authorisation","No hay calendario o la autorización no es válida");
					Add("Apply","Aplicar");
					Add("Instagram account","Cuenta Instagram");
					Add("My apps","Mis apps");
					Add("Failed to send mail","No se ha podido enviar el correo");
					Add("No mailaccount","No hay cuenta de correo electrónico");
					Add("No mailaccount is found on your device.","No  se encuentra cuenta de correo electrónico en su dispositivo.");
					Add("Unable to send mail.","No se puede enviar correo.");
					Add("Send a mail","Envie un correo");
					Add("Start application","Inicie la aplicación");
					Add("Place on homescreen","Coloque en pantalla de inicio");
					Add("Failed to send content.","No se ha podido enviar contenido.");
					Add("Your YouTube has not been linked.","Su YouTube no se ha relacionado.");
					Add("Pick widget","Elige widget");
					Add("Add widget","Agregar widget");
					Add("Add datasource", "Añadir fuente de datos");
					Add("Datasource", "Fuente de datos");
					Add("Datasources", "Orígenes de datos");
					Add ("Instagram", "Instagram");
					Add ("Connect to Instagram.", "Conectarse a Instagram.");
					Add ("The widget needs a valid name.", "El widget tiene un nombre válido.");
					Add ("A datasource needs a valid name.", "Una fuente de datos necesita un nombre válido.");
					Add ("A control needs a valid name.", "Un control necesita un nombre válido.");
					Add("Explanation","Explicación");
					Add("Settings","Configuraciónes");
					Add("Unknown app code","Código de app desconocido");
					Add("App code","Código de app");
					Add("An update of the application was downloaded.","Una actualización de la aplicación se ha descargado.");
					Add("Restart application","Reinicie la aplicación");
					Add("Application changed","Aplicación cambiado");
					Add("The application has changed","La aplicación ha cambiado");
					Add("Reload","Recargar");
					Add("Close","Cerrar");
					Add("views","visitas");
					Add("Not now","Ahora no");
					Add("Search...","Buscar ...");
					Add("Search","Buscar");
					Add("Loading preview...","Cargando vista preliminar ...");
					Add("Tap the icon to refresh your preview.","Toque el icono para actualizar la vista preliminar.");
					Add("Log out","Finalizar la sesión");
					Add("Logged out.","Sesión cerrada.");
					Add("Password","Contraseña");
					// The storage summary is split into three single-line keys here, with no
					// combined newline key. The second and third keep slot index {1} although each
					// has only one slot. Under composite formatting a caller must therefore pass
					// at least two arguments, and the second is the one shown.
					Add("Installed apps: {0}","Apps instaladas: {0}");
					Add("Storage used: {1}","Almacenamiento utilizado: {1}");
					Add("Total space occupied: {1}","El espacio total ocupado: {1}");
					Add("No account yet?","¿No tiene cuenta todavía?");
					Add("Visit www.pelvedor.com. Create your own app and register for an account. You can view and design your app via this PelveDor app.","Visita www.pelvedor.com. Crea tu propia app y registrarse para una cuenta. Puede ver y diseñar su app a través de esta aplicación PelveDor.");
					Add("A newer version is available. Would you like to update?","Hay una versión más reciente disponible. ¿Desea actualizar?");
					Add("A newer version is available. Would you like to download it now?","Hay una versión más reciente disponible. ¿Desea descargarlo ahora?");
					Add("Download now","Descargar ahora");
					Add("Update","Actualizar");
					Add("Update available","Actualización disponible");
					Add("The application is invalid. Failed to activate.","La aplicación no es válida. No se ha podido activar.");
					Add("The application is invalid. (visual root is null)","La aplicación no es válida. (root visual es nulo)");
					Add("Invalid application root","Raíz de la aplicación no válido");
					Add("No main menu defined.","No hay menú principal definido.");
					Add("Datasource not set.","Origen de datos no está establecido.");
					Add("No valid applicationitem.","No hay applicationitem válida.");
					Add("Connect with Facebook","Conectar con Facebook");
					Add("Connect with Instagram","Conéctate con Instagram");
					Add("Account name", "Nombre de la cuenta");
					Add("Connected with Facebook","Conectado con Facebook");
					Add("Connected with Instagram","Conectado con Instagram");
					Add("Could not connect with the facebook account {0}","No se pudo conectar con la cuenta de Facebook: {0}");
					Add("No username given for Instagram.","No hay nombre de usuario dado de Instagram.");
					Add("Version","Versión");
					Add("Version: {0}","Versión: {0}");
					Add("Select region","Seleccione región");
					Add("No title","Ningún título");
					Add("No data available","No hay datos disponibles");
					Add("Installed apps","Apps instaladas");
					Add("A question from {0}","Una pregunta de {0}");
					Add("Info","Info");
					// Two build-your-own-app keys differ only in how many platforms they list.
					// Each is a distinct string with its own Spanish value. Neither matches the
					// shorter key the Dutch block uses.
					Add("Build your own app for iPhone, Android or WP7 without programming on www.pelvedor.com.", "Construye tu propia aplicación para iPhone, Android o WP7 sin necesidad de programación en www.pelvedor.com.");
					Add("Build your own app for iPhone or Android without programming on www.pelvedor.com.", "Construye tu propia aplicación para iPhone o Android sin tener que programar en www.pelvedor.com.");
					Add("See how your PelveDor app looks on a real iPhone. Test your content and design before your app gets published.", "Vea cómo se ve su aplicación PelveDor en un iPhone real. Pruebe su contenido y el diseño antes de que su app se publica.");
					Add("Share via Twitter","Compartir a través de Twitter");
					Add("Share via Facebook","Comparte por Facebook");
					Add("Share via Mail","Comparte por correo");
					Add("Rate on {0}","Calificar en {0}");
					Add("Mail a link","Envíe un enlace");
					Add("Rate in Appstore","Calificar en Appstore");
					Add("Rate in Google Play","Calificar en Google Play");
					Add("Powered by PelveDor | Version {0}", "Desarrollado por PelveDor | Versión {0}");
					Add("Login","Iniciar sesión");
					Add("Subscribe","Suscribir");
					Add("Subscribed","Suscrito");
					Add("Failed to send E-mail, no valid setup for the iOS mail client found","No se ha podido enviar un e-mail, ninguna instalación válida para el cliente de correo de iOS encontrado");
					Add("Remember me","Recuérdame");
						Add("Test your new app","Pon a prueba tu nueva app");
						Add("Enter your new app code","Ingrese su código de app nueva");
						Add("Retweeted by {0}","Retwitteado por {0}");
						Add("Failed to start navigation","No se ha podido iniciar la navegación");
						Add("Event not found","Evento no se pudo encontrar");
						Add("person likes this", "persona le gusta esto");
						Add("likes", "gustos");
						Add("Install a new application","Instalar una nueva aplicación");
						Add("The application is refreshing.","Alerta de recarga");
						Add("The application is restarting.","La aplicación se está reiniciando.");
						Add("The entered password is incorrect.","La contraseña introducida no es correcta.");
						Add("Drawingversion","Versión de dibujo");
						// The two spaces after "Hi," belong to the key, as in the Dutch block, so
						// the lookup must use that exact spacing.
						Add("Hi,  Check out this app. Click the url to download the app: {AppUrl}","Hola, Echa un vistazo a esta app Haga clic en la URL para descargar la aplicación: {AppUrl}");
						Add("App for the smartphone: {App.Name}","App para el smartphone: {App.Name}");
						Add("Hi, <br><br> Check out this app. Click the url to download the app: {AppUrl}","Hola, <br><br> Echa un vistazo a esta aplicación. Haga clic en la URL para descargar la aplicación: {AppUrl}");
						Add("I'm using the cool app: {App.Name}","Estoy usando la aplicación interesante:  {App.Name}");
						Add("Access denied","Acceso negado");
						Add("There are no articles.","No hay artículos.");
						Add("There is no music.","No hay música.");
						Add("There are no photos.","No hay fotos.");
						Add("There are no videos.","No hay ningún vídeo.");
						Add("There are no tracks.","No hay canciones.");
						Add("There are no events to display.","No hay eventos para mostrar.");
						Add("No tweets using this buzzword have been found.","No hay mensajes de twitter usando esta palabra de moda.");
						Add("There are no push messages.","No hay mensajes de inserción.");
						Add("There are no tweets.","No hay tweets.");
						Add("There are no albums.","No hay álbumes.");
						Add("There are no locations.","No hay ubicaciones.");
						Add("There are no messages.","No hay mensajes.");
						Add("There are no urls.","No hay urls.");
						Add("Password or username is missing...","Contraseña o nombre de usuario no se encuentra ...");
						Add("No searchfield","No campo de búsqueda");
						// Spanish carries only the "shadowing" spelling of this key, while the
						// Dutch block carries only "shaduwing". de, fr, it and pt carry both.
						Add("Your phone is now shadowing.","El teléfono está ahora usando datos del diseãdor.");
						Add("The connection was lost.","La conexión se ha perdido.");
						Add("This invitation {0} is not valid.","Esta invitación {0} no es válido.");
						Add("Waiting for designer.","Esperando diseñador.");
						Add("Connecting","Conexión");
						Add("No facebook account","No hay cuenta de Facebook");
						Add("Don't show hint next time","No mostrar la próxima vez");
						Add("Press here to reload the app.","Pulse aquí para volver a cargar la app.");
						Add("This application has expired","Esta aplicación ha expirado.");
						Add("This app is built with PelveDor.com", "Esta app fue construida con PelveDor.com");
						Add("This app is built with", "Esta app fue construida con");
						Add("Do you want to close the application?", "¿Quieres cerrar la aplicación?");
						Add ("The identity of the server could not be verified, would you like to open the page in Safari?", "La identidad del servidor no pudo ser verificada. ¿Le gustaría abrir la página en Safari?");
						Add ("Cannot verify server identity", "No se puede verificar la identidad del servidor");
						Add ("Hi,<br/> I just found: <br/><br/><strong>{0}</strong><br/> {1} from the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Hola, acabo de encontrar <br/>: <br/> {0} </ strong> <br/> {1} de la App {2} y pensé que te gustaría disfrutar de ella. Descargue la app {2} en la {3}");
						Add ("Hi,<br/>I just found this info: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Hola, <br/> Acabo de encontrar esta información: <br/> {0} </ strong> <br/> desde dentro de la app {1} y pensé que gustaría disfrutar de ella. Descargue la app {1} desde {2}");
						Add ("Hi,<br/>I just found this feed: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Hola, <br/> Acabo de encontrar este feed: <br/> {0} </ strong> <br/> desde dentro de la app {1} y pensé que había disfrutar de ella. Descargue la app {1} desde {2}");
						Add ("Hi, <br/> I just found this picture within the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Hola, <br/> Acabo de encontrar esta foto en el App {2} y pensé que te gustaría disfrutar de ella. Descargue la app {2} de la {3}");
						Add ("I found this in the {App.Name} App", "Encontré esto en la App {App.Name}");
						Add ("I found this feed: '{0}' in the {1} App", "He encontrado este feed: '{0}' en la App {1}");
						Add ("I found this '{0} - {1} - {2}' in the {3} App", "Encontré esto '{0} - {1} - {2}' en la App {3}");
						Add ("I found this picture within the {0} App", "Encontré esta imagen en la App {0}");
						Add ("I'm listening to the podcast {0} with the {1} app: {2}", "Estoy escuchando el podcast {0} con la app {1}: {2}");
						Add ("I'm listening to {0} with the {1} app: {2}", "Estoy escuchando a {0} con la app {1}: {2}");
						Add ("I'm listening to the podcast {0} with the {1} app. Download this app on {2}", "Estoy escuchando el podcast {0} con la app {1}. Descargue esta app en: {2}");
						Add ("I'm listening to {0} with the {1} app. Download this app on {2}", "Estoy escuchando a {0} con la aplicación {1}. Descargue esta app en: {2}");
						Add ("I found this info: '{0}' within the {1} App", "He encontrado esta información: '{0}' dentro de la app {1}");
						Add ("I found this feed: '{0}' within the {1} App", "He encontrado este feed: '{0}' dentro de la app {1}");
						Add("This is a required field.", "Este es un campo obligatorio.");
						Add("Not a valid email address.","No es una dirección válida de correo electrónico.");
						Add("No image selected.", "Ninguna imagen seleccionada.");
						Add("Some required fields are missing.", "No todos los campos obligatorios están llenos.");
						Add("The url is invalid.", "La URL no es válida.");
						Add("Please describe the issue of your problem here...", "Por favor describa el asunto de su problema aquí ...");
						Add("The requested page could not be opened.", "La página solicitada no se pudo abrir.");
						Add("Share this video via...", "Compartir este vídeo a través de ...");
						Add("Check out this video!", "Echa un vistazo a este video!");
					Add("Refresh","Actualizar");
					// This hint key matches the one in the de and ca blocks, not the Dutch
					// "refresh your app" key.
					Add("Press the title to return to the app list","Pulse el título para volver a la lista de apps");
						Add("Show this help screen","Mostrar este pantalla de ayuda");
						Add("After login you are able to view your app. Have fun!","Después de iniciar su sesión serás capaz de ver su app. Diviértase!");
						Add("App overview","Resumen de apps");
						Add("Own","Dueño");
						Add("Invited","Invitado");
						Add("Demo","Demo");
						Add("Published","En Vivo");
						Add("Please enter the password","Por favor, introduzca la contraseña");
						Add("Incorrect password","Contraseña inválida");
					Add("The password is incorrect.","La contraseña es incorrecto.");
					Add("Sorry, we didn't recognize that...","No reconocemos este Código QR...");
					Add("Target location","Ubicación de destino");
					Add("Information","Información");
					Add("Profile","Perfil");
					Add("Not logged in","No conectado");
					Add("Logout","Cerrar la sesión");
					Add("Reset all settings...","Restablecer todas las configuraciones...");
					Add("Are you sure you want to reset all of your settings?","¿Está seguro de que desea restablecer todas las configuraciones?");
					Add("Change userlevel to '{0}'","Cambiar userlevel a '{0}'");
					Add("Log","Log");
					Add("Mail log","Log de correo");
					Add("Technical information","Información Técnica");
					Add("Images","Imagen");
					Add("Data","Datos");
					Add("Global","Global");
					Add("Clear","Borrar");
					Add("Disk cache","Caché de disco");
						// First of two "Register" calls in this block. Both pass "Registrar".
						Add("Register","Registrar");
						// Repeats the earlier "Apply" pair with the same value, "Aplicar".
						Add("Apply","Aplicar");
						Add("Default","Por defecto");
						Add("Font size","Tamaño de la fuente");
						Add("Analytics","Analítica");
						Add("Push messages","Mensajes de inserción");
						Add("General","General");
						Add("Authorization","Autorización");
					// Repeats the earlier "Accounts" pair with the same value, "Cuentas".
					Add("Accounts","Cuentas");
					Add("Administration","Administración");
					Add("Authorize devices","Autorizar");
					Add("Requests","Peticiones");
					Add("Granted","Concedido");
						Add("It looks like you are using an old password to access your account. You will have to enter your password again to continue.","Parece que estás utilizando una contraseña antigua para acceder a su cuenta. Usted tendrá que introducir su contraseña de nuevo para continuar.");
						Add("We are sorry but...","Lo sentimos, pero...");
						Add("This account is private.","Esta cuenta es privada.");
						Add("Show welcome screen","Mostrar pantalla de bienvenida.");
						Add("Terms and conditions","Términos y condiciones");
						Add("Complete registration","Completar registro");
						Add("You need to accept our terms and conditions before you can continue.","Tienes que aceptar nuestros términos y condiciones antes de poder continuar.");
						Add("Please fill out both your name and your email address.","Por favor llene su nombre y su dirección de correo electrónico.");
						// Second "Register" call in this block, again "Registrar".
						Add("Register","Registrar");
						Add("<p>Before you can view your customer card you will have to register yourself, please enter your name and your email address.</p>","<p>Antes de ver la tarjeta de cliente, usted tendrá que registrarse, por favor, introduzca su nombre y su correo electrónico.</p>");
						Add("<p>Please fill out the fields below to register yourself.</p>","<p>Please fill out the fields below to register yourself.</p>");
						Add("Customer info","Información de cliente");
						Add("Registration","Registro");
						Add("<p>We've just sent you an email with a confirmation code. Please enter that confirmation code below to activate your customer card.</p>","<p>Acabamos de enviarte un correo electrónico con un código de confirmación. Por favor, introduzca el código de confirmación a continuación para activar su tarjeta de cliente.</p>");
						Add("Sorry, something went wrong","Lo sentimos, algo salió mal");
						Add("Something went wrong while trying to redeem this reward.","Algo salió mal al intentar canjear esta premio.");
						Add("Reward redeemed","Premie redimido");
						Add("The reward has been redeemed and the points have been deducted from the customer's account.","La recompensa ha sido redimido y los puntos se han deducido de la cuenta del cliente.");
						Add("We couldn't get the information about this customer.","No pudimos conseguir la información sobre este cliente.");
						Add("There are no rewards available at this moment.","No hay premios disponibles en este momento.");
						Add("We weren't able to retrieve the customer information, maybe you are offline?","No fuimos capaces de recuperar la información de los clientes, está sin conexión?");
						Add("The points couldn't be assigned to the customer, but we will keep trying to assign the points.","Los puntos no se podían asignar a los clientes. Vamos a seguir tratando de asignar los puntos.");
						// Spanish keeps the slots in the key's order, unlike the Dutch value,
						// which swaps them. With {0} = "C1" and {1} = "10 Puntos" the text reads
						// "Usted ha recompensado C1 con 10 Puntos.".
						Add("You've rewarded {0} with {1}.","Usted ha recompensado {0} con {1}.");
						Add("Point","Punto");
						Add("Points","Puntos");
						Add("The authorization level could not be assigned to this user.","El nivel de autorización no se pudo asignar a este usuario.");
						Add("You've changed the authorization of {0} to {1}.","Has cambiado la autorización de {0} a {1}.");
						// Second "Administration" call in this block, again "Administración".
						Add("Administration","Administración");
						Add("Please enter the confirmation code","Por favor introduce el código de confirmación");
						Add("Please enter your name","Por favor introduce su nombre");
						Add("Please enter your email address","Por favor introduce su correo electrónico.");
						Add("I accept the terms and conditions","Acepto los términos y condiciones");
						Add("Redeem","Redimir");
						Add("Assign points","Asignar puntos");
					// "Request" appears only in the Spanish and Catalan blocks, and both give
					// "Enviar".
					Add("Request","Enviar");
					// The three cart keys also appear in the German and French blocks. The Dutch
					// block does not have them.
					Add("Remove from cart", "Sacar del Carrito");
					Add("Continue shopping", "Regresar a Tienda");
						Add("Add to cart", "Agregar al Carrito");
					// "Route" is added only in the es, pt and ca blocks.
					Add ("Route", "Ruta");
					// Ends the Spanish block. As with the Dutch return, the later tests could not
					// match "es" anyway, so this only skips them.
					return;
				}
				
				// German block. It starts with an "en-UK" key and later adds "en", "Load error"
				// and a second spelling of the shadowing key, none of which the Dutch list
				// contains.
				if(langCode == "de") {
					// "en-UK" gets "de" here. The Catalan block gives the same key "ca-ES", and
					// the other blocks do not supply it at all.
					Add("en-UK","de");
					Add("at","um");
					Add("now","jetzt");
					Add("{0}s","{0}s");
					Add("{0}m","{0}m");
					Add("{0}h","{0}h");
					// German writes the day unit as "t" in place of "d". 2 gives "2t", while
					// seconds, minutes and hours keep their English letters.
					Add("{0}d","{0}t");
					// The culture name here is "de-DE".
					Add("en-Us","de-DE");
					// German uses "dd", which pads the day to two digits. Day 5 of month 3 gives
					// "05-03-" followed by the year, where the Dutch "d-MM-yyyy" gives "5-03-".
					Add("MM'/'dd'/'yyyy","dd-MM-yyyy");
					Add("ddd d MMMM yyyy","ddd d MMMM yyyy");
					Add("d MMMM yyyy","d MMMM yyyy");
					Add("d MMMM","d MMMM");
					Add("MMM","MMM");
					Add("mm:ss.fff","mm:ss.fff");
					Add("h:mm tt","HH:mm");
					// The capitalised "Now" gets a phrase, "Gerade eben", while the lowercase
					// "now" above gets the single word "jetzt".
					Add("Now","Gerade eben");
					Add("date","Datum");
					Add("Date","Datum");
					Add("time","Uhrzeit");
					// German puts "Vor" before the number. 5 gives "Vor 5 Minuten" through the
					// plural key below.
					Add("1 minute ago","Vor 1 Minute");
					Add("{0} minutes ago","Vor {0} Minuten");
					Add("{0} hour ago","Vor {0} Stunde");
					Add("{0} hours ago","Vor {0} Stunden");
					Add("Yesterday at {0}","Gestern um {0}");
					Add("{0} day ago","Vor {0} Tag ");
					Add("{0} days ago","Vor {0} Tagen");
					Add("{0} week ago","Vor {0} Woche");
					Add("{0} weeks ago","Vor {0} Wochen");
					Add("{0} month ago","Vor {0} Monat ");
					Add("{0} months ago","Vor {0} Monaten");
					Add("Today","Heute");
					Add("Yesterday","Gestern");
					Add("The day before yesterday","Vorgestern");
					Add("is empty","ist leer");
					Add("1 entry","1 Eintrag");
					// The slot keeps its "D" specifier. 7 gives "7 Einträge".
					Add("{0:D} entries","{0:D} Einträge");
					Add("video","Video");
					Add("videos","Videos");
					Add("Videos","Videos");
					Add("Refreshed","Aktualisiert");
					Add("PelveDor","PelveDor");
					Add("Preview","Vorschau");
					Add("Previewer","Previewer");
					Add("Comments","Antworten");
					Add("comments","Antworten");
					Add("{0} talk about this","{0} reden darüber");
					Add("{0} people like this","{0} Personen gefällt dies");
					Add("Add a comment...","Eine Antwort schreiben...");
					Add("There are no comments yet.","Noch keine Antworten vorhanden.");
					Add("There are no comments.","Keine Antworten vorhanden.");
					Add("Unable to post comment.","Versand der Antwort nicht erfolgreich.");
					Add("Post comment","Antwort versenden");
					Add("Cancel","Abbrechen");
					Add("Done","Schließen");
					Add("Upcoming","Zukunft");
					Add("Past","Vergangenheit");
					Add("Share this app","Diese App teilen");
					Add("I need support","Ein Problem melden");
					Add("Build with PelveDor","Erstellt mit PelveDor");
					Add("Buy tickets","Tickets kaufen");
					Add("BUY TICKET","TICKET KAUFEN");
					Add("Description","Beschreibung");
					Add("Event","Veranstaltung");
					Add("No events available","Keine Veranstaltungen gefunden");
					Add("More","Extras");
					Add("Share","Teilen");
					Add("Alert","Meldung");
					Add("Delete","Entfernen");
					Add("Add","Hinzufügen");
					Add("Show route","Route anzeigen");
					Add("Back","Zurück");
					Add("Buy","Kaufen");
					Add("Loading...","Laden...");
					Add("Loading..","Laden..");
					Add("Loading","Laden");
					Add("pictures","Fotos");
				Add("Would you like to open the Maps application to view this route?","Möchten Sie die Route zu diesem Ziel in der Karten-App öffnen?");
					Add("Connection error","Verbindungsfehler");
					Add("Pull down","Nach unten schieben");
					Add("Release to refresh","Zum Aktualisieren loslassen");
					Add("Last update: {0}","Letzte Aktualisierung: {0}");
					Add("Retrieving timeline...","Zeitleiste abrufen...");
					Add("Follow","Folgen");
					Add("Tweet","Tweet");
					Add("Tweets","Tweets");
					Add("Followers","Folger");
					Add("Send","Versenden");
					// The value holds single quotes inside a double-quoted C# literal, which needs
					// no escape: "Meine 'Gefällt mir'-Angaben".
					Add("My Likes","Meine 'Gefällt mir'-Angaben");
					Add("All","Alles");
					Add("Like","Gefällt mir");
					Add("Unlike","Gefällt mir nicht mehr");
					Add("Photo {0} of {1}","Foto {0} von {1}");
					Add("No photos","Keine Fotos");
					Add("You are now logged in to Facebook. Please hit the like button.","Du bist jetzt angemeldet bei Facebook. Klicke auf 'Gefällt mir'.");
					Add("Yes","Ja");
					Add("No","Nein");
					Add("Phone","Telefon");
					Add("Email","E-Mail");
					Add("Website","Website");
					Add("Address","Anschrift");
					Add("Contact","Kontakt");
					Add("Follow us on","Folge uns auf");
					Add("Twitter","Twitter");
					Add("Facebook","Facebook");
					Add("LinkedIn","LinkedIn");
					Add("Call","Anrufen");
					Add("Do you want to call {0}?","Möchten Sie {0} anrufen?");
					Add("Do you want to call number {0}?","Möchten Sie die Nummer {0} anrufen?");
					Add("The call action could not be started.","Der Anruf kann nicht gestartet werden.");
					Add("Other","Andere");
					Add("Drawing","Zeichnung");
					Add("Deployment","Einsatz");
					Add("Which Twitter account do you want to use?","Welchen Twitter-Account möchten Sie verwenden?");
					Add("To interact with other users and use features such as follow, retweeting and more, please connect your account.","Zur Kommunikation mit anderen Usern und zur Nutzung von Möglichkeiten wie z. B. Folgen, Retweeten u. a. können Sie Ihren Account verknüpfen.");
					Add("Your twitter accounts","Ihre Twitter-Accounts");
					Add("No active Twitter accounts found, in order to use twitter functionality, please add your Twitter account in the Settings menu from your iPhone","Keine Twitter-Accounts gefunden. Zur Nutzung der Twitter-Funktionen fügen Sie bitte einen Twitter-Account im Einstellungsmenü Ihres iPhones hinzu.");
					Add("Accounts","Accounts");
					Add("OK","OK");
					Add("Tweet from {0}","Tweet von {0}");
					Add("ON","AN");
					Add("OFF","AUS");
					Add("required","Pflichtfeld");
					Add("Notification","Neue Nachricht");
					Add("Map","Karte");
					Add("List","Verzeichnis");
					Add("Coming soon","Kommt demnächst");
					Add("Protected","Abgeschirmt");
					Add("Enter a search phrase or username.","Geben Sie einen Suchbegriff oder einen Benutzernamen ein.");
					Add("No images matched this query.","Keine Fotos zu diesem Suchbegriff gefunden");
					Add("Folder","Ordner");
					Add("No permission to read tweets from the account @{0}.","Keine Genehmigung zum Abruf von Tweets von Account @{0}.");
					Add("Next >","Weiter >");
					Add("Voting is not yet allowed.","Abstimmen ist noch nicht möglich.");
					Add("Voting is no longer allowed.","Abstimmen ist nicht mehr möglich.");
					Add("Vote submission failed.","Die Stimmabgabe war nicht erfolgreich.");
					Add("You have already voted.","Sie haben Ihre Stimme bereits abgegeben.");
					Add("Click here to vote!","Zum Abstimmen hier klicken!");
					Add("Voting hasn't started yet.{0}Please come back later.","Die Abstimmung hat noch nicht begonnen.{0}Bitte versuchen Sie es später erneut.");
					Add("Voting is closed. You can't vote anymore.","Abstimmen ist nicht mehr möglich.");
					Add("Your vote could not be processed.","Ihre Stimmabgabe wurde nicht verarbeitet.");
					Add("The Spotify app is required to play music using Spotify.","Sie benötigen die Spotify-App, um Musik abspielen zu können.");
					Add("Retrieving data...","Daten abrufen...");
					Add("Logged in as:","Angemeldet als:");
					Add("Logged in as","Sie sind angemeldet als");
					Add("You do not have any applications.","Sie haben noch keine Anwendungen.");
					Add("No internet connection available.","Keine Internet-Verbindung vorhanden.");
					Add("<html><body><h1>Live view</h1>Go to the design website to make a live connection with this device.</body></html>","<html><body><h1>LiveView</h1>Designer-Website besuchen, um eine Live-Verbindung zu diesem Telefon herzustellen.</body></html>");
					// "Waiting for designer" without a period and "Waiting for designer." with
					// one, further down, are two keys. This block gives both the same German
					// value.
					Add("Waiting for designer","Designer wird gestartet.");
					Add("Or login with","Oder melden Sie sich an mit");
					Add("LiveView","LiveView");
					Add("Connect","Verbinden");
					Add("The connection was closed.","Die Verbindung ist unterbrochen.");
					Add("Retrying connection.","Erneut verbinden.");
					Add("Start","Start");
					Add("1 other device is waiting.","1 weiteres Gerät befindet sich in der Warteschlange.");
					// With 4 the German reads "4 weitere Geräte befinden sich in der
					// Warteschlange.".
					Add("There are {0:D} devices waiting.","{0:D} weitere Geräte befinden sich in der Warteschlange.");
					Add("Waiting for browser...","Warten auf Browser...");
					Add("Browser connected.","Verbindung mit Browser hergestellt.");
					Add("Abort","Abbrechen");
					Add("Unknown invitation.","Die Einladung ist unbekannt.");
					Add("Please fill in your e-mail address and password.","Geben Sie Ihre E-Mail-Adresse und Ihr Kennwort ein.");
					Add("You can only sign in with Facebook, Twitter or Google+ if you already have an account with www.pelvedor.com.","Anmeldung über Facebook, Twitter oder Google+ ist nur möglich, wenn Sie bereits einen Account auf www.pelvedor.com  erstellt haben.");
					Add("<html><body><h1>LiveView</h1>Start LiveView in the browser to connect to this phone.</body></html>","<html><body><h1>LiveView</h1>LiveView im Browser starten, um eine Verbindung mit diesem Telefon herzustellen.</body></html>");
					Add("Start LiveView in the browser to connect to this phone.","LiveView im Browser starten, um eine Verbindung mit diesem Telefon herzustellen.");
					Add("You are logged in to multiple browsers. Pick the session you want to connect with.","Sie sind über mehrere Browser angemeldet. Wählen Sie die Sitzung, mit der Sie eine Verbindung herstellen möchten.");
					Add("Session {0}","Sitzung {0}");
					Add("Share this track via...","Diesen Titel teilen über...");
					Add("Share this album via...","Dieses Album teilen über...");
					Add("Share this site via...","Diese Website teilen über...");
					Add("Browser","Browser");
					Add("Datasource not available","Datenquelle nicht verfügbar");
					Add("Product not found","Produkt nicht gefunden");
					Add("Price:","Preis:");
					Add("Shipping:","Versandkosten:");
					Add("In store:","Auf Lager:");
					Add("Height:","Höhe:");
					Add("Width:","Breite:");
					Add("Depth:","Tiefe:");
					Add("Weight:","Gewicht:");
					Add("Manufacturer:","Hersteller:");
					Add("No valid category found","Keine gültige Kategorie gefunden");
					// Like Dutch, German keeps the euro sign and a space before the slot: "12"
					// gives "Preis: € 12".
					Add("Price: € {0}","Preis: € {0}");
					Add("You must answer this question before continuing.","Beantworteten Sie zunächst diese Frage, bevor Sie weitermachen.");
					Add("The app is being downloaded.","Die App wird heruntergeladen. Einen Moment bitte.");
					// The one-word "Loaderror" key. The two-word "Load error" key is added near
					// the end of this block with the same value, "Ladefehler", so either key
					// yields the same text.
					Add("Loaderror","Ladefehler");
					Add("No startpage found in the app.","Die App hat keine Startseite (index.html).");
					Add("The app could not be loaded.","Die App kann nicht geladen werden.");
					Add("One moment","Bitte warten");
					Add("Content","Inhalt");
					Add("Design","Gestaltung");
					Add("Dashboard","Cockpit");
					Add("ACCOUNT","ACCOUNT");
					Add("Name","Name");
					Add("Library","Bibliothek");
					Add("Do you want to delete this image?","Möchten Sie diese Abbildung entfernen?");
					Add("Your name","Ihr Name");
					Add("Your email","Ihre E-Mail Adresse");
					Add("Subject","Betreff");
					Add("Message","Nachricht");
					Add("The application could not be started.","Die Anwendung kann nicht gestartet werden.");
					Add("Application deleted","Anwendung entfernt");
					Add("The application was deleted","Anwendung wurde entfernt");
					Add("No Google+ account.","Kein Google+-Account.");
					Add("No facebook account.","Kein Facebook-Account.");
					Add("No Instagram account.","Kein Instagram-Account.");
					Add("No Twitter account.","Kein Twitter-Account.");
					Add("Invalid Google+ account.","Ungültiges Google+-Account.");
					Add("Invalid facebook account.","Ungültiges Facebook-Account.");
					Add("This Google+ account is protected.","Der Google+ Account ist abgeschirmt.");
					Add("This facebook account is protected.","Der Facebook-Account ist abgeschirmt.");
					Add("The account could not be accessed.","Die Daten konnten nicht abgerufen werden.");
					Add("Google+ could not be accessed.","Keine Verbindung mit Google+.");
					Add("Facebook could not be accessed.","Keine Verbindung mit Facebook.");
					Add("Invalid Google Calendar account.","Ungültiger Google Calendar-Account.");
					Add("The Google Calendar account is protected.","Der Google Calendar-Account ist abgeschirmt.");
					Add("Google Calendar could not be accessed.","Keine Verbindung mit Google Calendar.");
					Add("Edit","Bearbeiten");
					Add("Icon","Symbol");
					Add("Camera","Kamera");
					Add("Album","Album");
					Add("Title","Titel");
					// German moves the slot to the front. "Foto" gives "Foto wählen".
					Add("Select {0}","{0} wählen");
					Add("Are you sure you want to remove the image?","Sind Sie sicher, dass Sie diese Abbildung entfernen möchten?");
					Add("example@email.com","beispiel@email.com");
					Add("username","Benutzername");
					Add("Font","Schriftart");
					Add("Colors","Farben");
					Add("Empty","Leer");
					Add("Background","Hintergrund");
					Add("Connected to {0}.","Verbunden mit Facebook-Account {0}.");
					Add("No account found for user {0}.","Der Account {0} existiert nicht.");
					// Both slots stay in the key's order. "die Datenquelle" and "X" give "Sind Sie
					// sicher, dass Sie die Datenquelle X entfernen möchten?".
					Add("Are you sure you want to delete {0} {1}?","Sind Sie sicher, dass Sie {0} {1} entfernen möchten?");
					Add("the datasource","die Datenquelle");
					Add("the block","den Block");
					Add("Simulator","Simulator");
					Add("Designer","Designer");
					Add("Applications","Anwendungen");
					Add("Application","Anwendung");
					Add("Authorisation failed","Autorisierung nicht erfolgreich");
					Add("No calendar or invalid authorisation","Kein Kalender oder nicht korrekt autorisiert");
					Add("Apply","Übernehmen");
					Add("Instagram account","Instagram-Account");
					Add("My apps","Meine Apps");
					Add("Failed to send mail","Versenden nicht erfolgreich");
					Add("No mailaccount","Keine E-Mail-Account");
					Add("No mailaccount is found on your device.","Kein E-Mail-Account eingestellt.");
					Add("Unable to send mail.","E-Mail-Versand nicht erfolgreich.");
					Add("Send a mail","E-Mail versenden");
					Add("Start application","Anwendung starten");
					Add("Place on homescreen","Auf Startfenster setzen");
					Add("Failed to send content.","Versand des Elements nicht erfolgreich.");
					Add("Your YouTube has not been linked.","Ihr Youtube-Accout ist noch nicht verlinkt.");
					Add("Pick widget","Blockwahl");
					Add("Add widget","Block hinzufügen");
					Add("Add datasource","Datenquelle hinzufügen");
					Add("Datasource","Datenquelle");
					Add("Datasources","Datenquellen");
					Add("Instagram","Instagram");
					Add("Connect to Instagram.","Verbinden mit Instagram.");
					Add("The widget needs a valid name.","Das Widget muss einen gültigen Namen haben.");
					Add("A datasource needs a valid name.","Die Datenquelle muss einen gültigen Namen haben.");
					Add("A control needs a valid name.","DWControl muss einen gültigen Namen haben.");
					Add("Explanation","Erläuterung");
					Add("Settings","Einstellungen");
					Add("Unknown app code","Unbekannter Appcode");
					Add("App code","Appcode");
					Add("An update of the application was downloaded.","Ein Update der Anwendung wurde heruntergeladen.");
					Add("Restart application","Starten Sie die Anwendung neu.");
					Add("Application changed","Anwendung angepasst");
					Add("The application has changed","Die Anwendung wurde angepasst.");
					Add("Reload","Aktualisieren");
					Add("Close","Beenden");
					Add("views","Ansichten");
					Add("Not now","Nicht jetzt");
					Add("Search...","Suchen...");
					Add("Search","Suchen");
					Add("Loading preview...","Vorschau laden...");
					Add("Tap the icon to refresh your preview.","Zum Aktualisieren bitte Symbol anklicken.");
					Add("Log out","Abmelden");
					Add("Logged out.","Sie sind abgemeldet.");
					Add("Password","Kennwort");
					// Only the "Storage used: {1}" part of the storage summary is given here.
					// "Installed apps: {0}" and "Total space occupied: {1}" follow near the end of
					// the block. There is no combined newline key in this block.
					Add("Storage used: {1}","Belegter Speicherplatz: {1}");
					Add("No account yet?","Haben Sie noch keinen Account?");
					Add("Visit www.pelvedor.com. Create your own app and register for an account. You can view and design your app via this PelveDor app.","Sie erhalten ihn auf www.pelvedor.com. Hier können Sie in wenigen Augenblicken Ihre eigene App erstellen und Sie können sich registrieren. In PelveDor können Sie Ihre eigene App selbst betrachten und pflegen.");
					Add("A newer version is available. Would you like to update?","Update verfügbar. Möchten Sie das Update herunterladen?");
					Add("A newer version is available. Would you like to download it now?","Update verfügbar. Möchten Sie dieses Update jetzt herunterladen?");
					Add("Download now","Jetzt herunterladen");
					Add("Update","Update laden");
					Add("Update available","Update verfügbar");
					Add("The application is invalid. Failed to activate.","Die Anwendung ist ungültig. Anwendung konnte nicht aktiviert werden.");
					Add("The application is invalid. (visual root is null)","Die Anwendung ist ungültig. (Visual Root ist gleich null)");
					Add("Invalid application root","Ungültiger Anwendungsstamm");
					Add("No main menu defined.","Kein Hauptmenü definiert.");
					Add("Datasource not set.","Eigenschaften der Datenquelle nicht eingestellt.");
					Add("No valid applicationitem.","Keine gültiges App-Element eingestellt");
					Add("Connect with Facebook","Verbinden mit Facebook");
					Add("Connect with Instagram","Verbinden mit Instagram");
					Add("Account name", "Account-Name");
					Add("Connected with Facebook","Verbunden mit Facebook");
					Add("Connected with Instagram","Verbunden mit Instagram");
					Add("Could not connect with the facebook account {0}","Mit dem Account {0} konnte keine Verbindung hergestellt werden.");
					Add("No username given for Instagram.","Kein Instagram-Benutzername angegeben.");
					Add("Version","Version");
					Add("Version: {0}","Version: {0}");
					Add("Select region","Region wählen");
					Add("No title","Dieses Foto hat keinen Titel.");
					Add("No data available","Keine Daten vorhanden.");
					Add("Installed apps","Installierte Apps");
					Add("A question from {0}","Frage aus App {0}");
					Add("Info","Info");
					Add("Build your own app for iPhone, Android or WP7 without programming on www.pelvedor.com.", "Mit www.pelvedor.com erstellen Sie Ihre eigene App für iPhone, Android und WP7 - ohne Programmierkenntnisse.");
					Add("Build your own app for iPhone or Android without programming on www.pelvedor.com.", "Erstellen Sie ohne Programmierkenntnisse Ihre eigene App für iPhone und Android.");
					Add("See how your PelveDor app looks on a real iPhone. Test your content and design before your app gets published.", "Betrachten Sie, wie Ihre App auf einem echten iPhone aussieht. Testen Sie Content und Design, bevor die App veröffentlicht wird.");
					Add("Share via Twitter","Über Twitter teilen");
					Add("Share via Facebook","Über Facebook teilen");
					Add("Share via Mail","Per E-Mail teilen");
					// The slot moves into the middle: "X" gives "In X bewerten".
					Add("Rate on {0}","In {0} bewerten");
					Add("Mail a link","Link per E-Mail versenden");
					Add("Rate in Appstore","In App Store bewerten");
					Add("Rate in Google Play","In Google Play bewerten");
					Add("Powered by PelveDor | Version {0}", "Powered by PelveDor | Version {0}");
					Add("Login","Anmelden");
					Add("Subscribe","Abonnieren");
					Add("Subscribed","Abnonniert");
					Add("Failed to send E-mail, no valid setup for the iOS mail client found","E-Mail konnte nicht gesendet werden. Haben Sie einen E-Mail-Client eingestellt?");
					Add("Remember me","Kennwort speichern");
						Add("Test your new app","Neue App testen");
						Add("Enter your new app code","Neuen Appcode eingeben");
						Add("Retweeted by {0}","Retweetet von {0}");
						Add("Failed to start navigation","Navigation kann nicht gestartet werden");
						Add("Event not found","Event nicht gefunden");
						Add("person likes this", "Person gefällt dies");
						// The value starts with "x" and holds quoted text, giving "x 'Gefällt
						// mir'".
						Add("likes", "x 'Gefällt mir'");
						Add("Install a new application","Aktuelle Anwendung installieren");
						Add("The application is refreshing.","Die Anwendung wird aktualisiert.");
						Add("The application is restarting.","Die Anwendung wird jetzt neu gestartet.");
						Add("The entered password is incorrect.","Das eingegebene Kennwort ist nicht korrekt.");
						Add("Drawingversion","Zeichnungsversion");
						Add("Hi,  Check out this app. Click the url to download the app: {AppUrl}","Diese App könnte für Sie interessant sein. Klicken Sie auf {AppUrl}, um sie herunter zu laden.");
						Add("App for the smartphone: {App.Name}","App für Ihr Smartphone: {App.Name}");
						Add("Hi, <br><br> Check out this app. Click the url to download the app: {AppUrl}","Hallo <br><br>! Ich habe eine interessante App heruntergeladen. Hol dir diese App auch unter{AppUrl}");
						Add("I'm using the cool app: {App.Name}","Ich verwende seit neuesten dem App {App.Name}");
						Add("Access denied","Kein Zugang.");
						Add("There are no articles.","Keine Artikel vorhanden.");
						Add("There is no music.","Keine Musik vorhanden.");
						Add("There are no photos.","Keine Fotos vorhanden.");
						Add("There are no videos.","Keine Videos vorhanden.");
						Add("There are no tracks.","Keine Titel vorhanden.");
						Add("There are no events to display.","Keine Veranstaltungen zum Anzeigen.");
						Add("No tweets using this buzzword have been found.","Keine Tweets mit diesem Stichwort gefunden.");
						Add("There are no push messages.","Keine Push-Nachrichten vorhanden.");
						Add("There are no tweets.","Keine Tweets vorhanden.");
						Add("There are no albums.","Keine Alben vorhanden.");
						Add("There are no locations.","Keine Standorte vorhanden.");
						Add("There are no messages.","Keine Nachrichten vorhanden.");
						Add("There are no urls.","Keine Links vorhanden...");
						Add("Password or username is missing...","Kennwort oder Benutzername nicht eingegeben...");
						Add("No searchfield","Kein Suchfeld");
						Add("Your phone is now shaduwing.","Ihr Telefon shadowt nun den Designer.");
						Add("The connection was lost.","Die Verbindung ist unterbrochen.");
						Add("This invitation {0} is not valid.","Die Einladung {0} ist unbekannt");
						// The key with the trailing period, which gets the same value as the key
						// without it above.
						Add("Waiting for designer.","Designer wird gestartet.");
						Add("Connecting","Verbinden");
						Add("No facebook account","Kein Facebook-Account");
						Add("Don't show hint next time","Tipp nicht mehr anzeigen");
						Add("Press here to reload the app.","Hier klicken, um die App zu aktualisieren.");
						Add("This application has expired","Dieses App ist nicht mehr gültig");
						Add("This app is built with PelveDor.com", "Diese App wurde erstellt mit PelveDor.com");
						Add("This app is built with", "Diese App wurde erstellt mit ");
						Add("Do you want to close the application?", "Möchten Sie die App beenden?");
						Add ("The identity of the server could not be verified, would you like to open the page in Safari?", "Die Identität des Servers kann nicht bestätigt werden. Möchten Sie die Seite in Safari öffnen?");
						Add ("Cannot verify server identity", "Serveridentität kann nicht bestätigt werden");
						Add ("Hi,<br/> I just found: <br/><br/><strong>{0}</strong><br/> {1} from the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Hallo <br> />! Gerade hab ich <br/><br/><strong>{0}</strong><br/> {1} in der {2}-App gefunden. Möglicherweise interessiert dich das auch. Hol dir die {2}-App bei {3}");
						Add ("Hi,<br/>I just found this info: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Hallo <br> />! Gerade hab ich diese Infos <br/><br/><strong>{0}</strong><br/><br/> in der {1}-App gefunden. Möglicherweise interessiert dich das auch. Hol dir die {1}-App bei {2}");
						Add ("Hi,<br/>I just found this feed: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Hallo <br> />! Gerade habe gerade diesen Feed <br/><br/><strong>{0}</strong><br/><br/> in der {1}-App gefunden. Möglicherweise interessiert dich das auch. Hol dir die {1}-App bei {2}");
						Add ("Hi, <br/> I just found this picture within the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Hallo <br/>! Gerade habe ich dieses tolle Foto in der {2}-App gefunden. Möglicherweise interessiert dich das auch. Hol dir die {2}-App bei {3}");
						Add ("I found this in the {App.Name} App", "Dies habe ich in der {App.Name}-App gefunden.");
						Add ("I found this feed: '{0}' in the {1} App", "Ich habe den Feed '{0}' in der {1}-App gefunden");
						Add ("I found this '{0} - {1} - {2}' in the {3} App", "Ich habe diese '{0} - {1} - {2}' in der {3}-App gefunden.");
						Add ("I found this picture within the {0} App", "Ich habe dieses Foto in der {0}-App gefunden.");
						Add ("I'm listening to the podcast {0} with the {1} app: {2}", "Ich höre gerade den Podcast {0} mit der {1}-App: {2}");
						Add ("I'm listening to {0} with the {1} app: {2}", "Ich höre gerade {0} mit der {1}-App: {2}");
						Add ("I'm listening to the podcast {0} with the {1} app. Download this app on {2}", "Ich höre gerade den Podcast {0} mit der {1}-App. Hol dir diese App auch unter {2}");
						Add ("I'm listening to {0} with the {1} app. Download this app on {2}", "Ich höre gerade {0} mit der {1}-App. Hol dir diese App auch unter {2}");
						Add ("I found this info: '{0}' within the {1} App", "Ich habe diese Infos '{0}' in der {1}-App gefunden");
						Add ("I found this feed: '{0}' within the {1} App", "Ich habe diesen Feed '{0}' in der {1}-App gefunden");
						Add("This is a required field.", "Dies ist ein Pflichtfeld.");
						Add("Not a valid email address.","Dies ist keine gültige EMail-Adresse");
						Add("No image selected.", "Wählen Sie ein Foto.");
						Add("Some required fields are missing.", "Sie haben nicht alle Pflichtfelder ausgefüllt.");
						Add("The url is invalid.", "Die URL ist nicht gültig.");
						Add("Please describe the issue of your problem here...", "Beschreiben Sie Ihr Problem hier...");
						Add("The requested page could not be opened.", "Die angeforderte Seite kann nicht geöffnet werden.");
						Add("Share this video via...", "Dieses Video teilen über...");
						Add("Share this photo via...", "Dieses Foto teilen über...");
						Add("Check out this video!", "Video betrachten");
						Add("Connect?","Verbindung herstellen?");
						Add("Album not found","Album nicht gefunden");
						Add("Buzz","Buzz");
						Add("Disc {0}","Disc {0}");
						Add("(Empty)","(Leer)");
						Add("Delete application?","Anwendung entfernen?");
						Add("Are you sure you want to delete {0}?","Sind Sie sicher, dass Sie die Anwendung {0} entfernen möchten?");
						Add("Application not started","Anwendung nicht gestartet");
						Add("An update is available, the application will restart.","Update verfügbar. Die Anwendung wird jetzt neu gestartet.");
						Add("Please fill out all fields.","Füllen Sie alle Felder aus.");
						Add("We're sorry. LiveView requires WiFi.","Tut uns leid. LiveView erfordert eine WLAN-Verbindung.");
						Add("Disconnect from designer?","Verbindung mit Designer beenden?");
						Add("Low disk space","Beschränkte Speicherkapazität");
						Add("The amount of disk space avilable is low. This can prevent images from being displayed.","Die verfügbare Speicherkapazität ist beschränkt. Eventuell können Abbildungen nicht angezeigt werden.");
						Add("No buzzwords have been specified.","Keine Buzzwörter angegeben.");
						Add("Please enter the password","Geben Sie das Kennwort ein");
						Add("Incorrect password","Ungültiges Kennwort");
					Add("The password is incorrect.","Das Kennwort ist ungültig.");
					Add("Sorry, we didn't recognize that...","Dies ist nicht der richtige QR-Code...");
					Add("Target location","Ziel");
					Add("Information","Informationen");
					Add("Profile","Profil");
					Add("Not logged in","Nicht angemeldet");
					Add("Logout","Abmelden");
					Add("Reset all settings...","Alle Einstellungen zurücksetzen...");
					Add("Are you sure you want to reset all of your settings?","Sind Sie sicher, dass Sie alle Einstellungen zurücksetzen möchten?");
					Add("Change userlevel to '{0}'","Benutzerlevel auf '{0}' setzen");
					Add("Log","Log");
					Add("Mail log","E-Mail-Log");
					Add("Technical information","Technische Informationen");
					Add("Images","Abbildungen");
					Add("Data","Daten");
					Add("Global","Global");
					Add("Clear","Löschen");
					Add("Disk cache","Festplatten-Cache");
						Add("Register","Registrieren");
						Add("Default","Standard");
						Add("Font size","Schriftgrad");
						Add("Analytics","Analytics");
						Add("Push messages","Push-Nachrichten");
						Add("General","Allgemeines");
						Add("Authorization","Autorisierung");
					Add("Administration","Verwaltung");
					Add("Authorize devices","Autorisieren");
					Add("Requests","Anfragen");
					Add("Granted","Zuerkannt");
					// The two-letter "en" key gets "und" here, while the es, fr, pt and ca blocks
					// give it their own language code and the it block gives "e".
					Add("en","und");
					Add("Load error","Ladefehler");
				// Completes the split storage keys begun with "Storage used: {1}" above. The third
				// key again keeps index {1}, so at least two arguments are needed if it is
				// formatted.
				Add("Installed apps: {0}", "Installierte Apps: {0}");
				Add("Total space occupied: {1}", "Insgesamt beanspruchter Speicherplatz: {1}");
					// The "shadowing" spelling, added next to the "shaduwing" key above. Each
					// spelling is a separate string with its own German value.
					Add("Your phone is now shadowing.","Ihr Telefon shadowt jetzt.");
					Add("Refresh","Refresh");
					// The same return-to-list hint key as in the Spanish block, so lookups for it
					// work in es, de and ca but not in nl.
					Add("Press the title to return to the app list","Drücken Sie die Titel, um zur App Liste zurück zu kehren");
						Add("Show this help screen","Zeigt diese Hilfe schirm");
						Add("After login you are able to view your app. Have fun!","Nach der Anmeldung können Sie Ihre App sehen. Viel Spaß!");
						Add("App overview","App Übersicht");
						Add("Own","Eigen");
						Add("Invited","Eingeladen");
						Add("Demo","Demo");
						Add("Published","Veröffentlicht");
						Add("It looks like you are using an old password to access your account. You will have to enter your password again to continue.","Sie mussen Ihr Passwort erneut eingeben um fort zu fahren.");
						Add("We are sorry but...","Es tut uns leid, aber ...");
						Add("This account is private.","Dieses Konto ist privat.");
						Add("Show welcome screen","Zeigen Willkommens-Bildschirm");
						Add("Terms and conditions","AGB");
						Add("Complete registration","Anmeldung abschliessen");
						Add("You need to accept our terms and conditions before you can continue.","Sie müssen unsere Bedingungen akzeptieren, bevor Sie fortfahren können.");
						Add("Please fill out both your name and your email address.","Bitte füllen Sie sowohl Ihren Namen und Ihre E-Mail-Adresse ein.");
						Add("<p>Before you can view your customer card you will have to register yourself, please enter your name and your email address.</p>", "<p> Bevor Sie Ihre Kundenkarte muss man sich registrieren lassen können, geben Sie bitte Ihren Namen und Ihre E-Mail-Adresse ein.</p>");
						Add("<p>Please fill out the fields below to register yourself.</p>","<p>Please fill out the fields below to register yourself.</p>");
						Add("Customer info","Customer Information");
						Add("Registration","Registrierung");
						Add("<p>We've just sent you an email with a confirmation code. Please enter that confirmation code below to activate your customer card.</p>","<p> Wir haben gerade geschickt Sie eine E-Mail mit einem Bestätigungscode. Bitte geben Sie diese Bestätigung folgenden Code auf Ihre Kundenkarte aktivieren.</p>");
						Add("Sorry, something went wrong","Sorry, ist etwas schief gelaufen");
						Add("Something went wrong while trying to redeem this reward.","Irgendetwas ist schiefgegangen bei dem Versuch, diese Belohnung zu erlösen");
						Add("Reward redeemed","Belohnung eingelöst");
						Add("Point","Punkt");
						Add("Points","Punkte");
						Add("The authorization level could not be assigned to this user.","Die Ermächtigung konnte nicht an diesen Benutzer zugeordnet werden.");
						// German keeps both slots in order but drops the English "to" between
						// them. "A" and "B" give "Du hast die Genehmigung von A B geändert.".
						Add("You've changed the authorization of {0} to {1}.","Du hast die Genehmigung von {0} {1} geändert.");
						Add("Please enter the confirmation code","Bitte geben Sie den Bestätigungscode ein");
						Add("Please enter your name","Bitte geben Sie Ihren Namen ein");
						Add("Please enter your email address","Bitte geben Sie Ihren E-Mail-Adresse ein");
						Add("I accept the terms and conditions","Ich akzeptiere die Bedingungen und Konditionen");
						Add("Redeem","Einlösen");
						Add("Assign points","Punkte vergeben");
						Add("Remove from cart","Aus Warenkorb entfernen");
						Add("Continue shopping","Zurück zum Shop");
						Add("Add to cart","In den Warenkorb");
						Add("You haven't received any push messages yet.","Sie haben bisher keine Push-Benachrichtigungen erhalten.");
					// Ends the German block. The remaining tests are for fr, it, pt and ca, and
					// none could match "de".
					return;
				}
				
				if(langCode == "fr") {
					Add("at","à");
					Add("now","maintenant");
					Add("{0}s","{0}s");
					Add("{0}m","{0}m");
					Add("{0}h","{0}h");
					// French writes the day unit as "j". 2 gives "2j".
					Add("{0}d","{0}j");
					Add("en-Us","fr-FR");
					// Same pattern as Dutch, with an unpadded day: day 5 of month 3 gives "5-03-"
					// and the year.
					Add("MM'/'dd'/'yyyy","d-MM-yyyy");
					Add("ddd d MMMM yyyy","ddd d MMMM yyyy");
					Add("d MMMM yyyy","d MMMM yyyy");
					Add("d MMMM","d MMMM");
					Add("MMM","MMM");
					Add("mm:ss.fff","mm:ss.fff");
					Add("h:mm tt","HH:mm");
					Add("Now","À l'instant");
					Add("date","date");
					Add("Date","date");
					Add("time","heure");
					Add("1 minute ago","Il y a 1\u00A0minute");
					Add("{0} minutes ago","Il y a {0}\u00A0minutes");
					Add("{0} hour ago","Il y a {0}\u00A0heure");
					Add("{0} hours ago","Il y a {0}\u00A0heures");
					Add("Yesterday at {0}","Hier à {0}");
					Add("{0} day ago","Il y a {0}\u00A0jour");
					Add("{0} days ago","Il y a {0}\u00A0jours");
					Add("{0} week ago","Il y a {0}\u00A0semaine");
					Add("{0} weeks ago","Il y a {0}\u00A0semaines");
					// French uses "mois" for both one month and several months, so the singular
					// and plural keys get identical values apart from the slot.
					Add("{0} month ago","Il y a {0}\u00A0mois");
					Add("{0} months ago","Il y a {0}\u00A0mois");
					Add("Today","Aujourd'hui");
					Add("Yesterday","Hier");
					Add("The day before yesterday","Avant-hier");
					Add("is empty","est vide");
					// The no-break space sits between the fixed "1" and "entrée", so the count and
					// noun never split across lines.
					Add("1 entry","1\u00A0entrée");
					Add("{0:D} entries","{0:D} entrées");
					Add("video","vidéo");
					Add("videos","vidéos");
					Add("Videos","Vidéos");
					Add("Refreshed","Actualisé");
					Add("PelveDor","PelveDor");
					Add("Preview","Prévisualisation");
					Add("Previewer","Prévisualisateur");
					Add("Comments","Réactions");
					Add("comments","réactions");
					Add("{0} talk about this","{0} en parlent");
					Add("{0} people like this","{0} personnes trouvent ça amusant");
					Add("Add a comment...","Rédigez une réaction...");
					Add("There are no comments yet.","Il n'y a pas encore de réactions.");
					Add("There are no comments.","Il n'y a pas de réactions.");
					Add("Unable to post comment.","Échec de l'envoi de la réaction");
					Add("Post comment","Envoyer réaction");
					Add("Cancel","Annuler");
					Add("Done","Fermer");
					Add("Upcoming","Futur");
					Add("Past","Passé");
					Add("Share this app","Partager cette application");
					Add("I need support","Signaler un problème");
					Add("Build with PelveDor","Conçu avec PelveDor");
					Add("Buy tickets","Acheter cartes");
					Add("BUY TICKET","ACHETER TICKET");
					Add("Description","Description");
					Add("Event","Événement");
					Add("No events available","Aucun événement n'a pu être trouvé");
					Add("More","Plus");
					Add("Share","Partager");
					Add("Alert","Alerte");
					Add("Delete","Supprimer");
					Add("Add","Ajouter");
					Add("Show route","Afficher l'itinéraire");
					Add("Back","Retour");
					Add("Buy","Acheter");
					Add("Loading...","Chargement...");
					Add("Loading..","Chargement..");
					Add("Loading","Chargement");
					Add("pictures","photos");
					// The no-break space before "?" keeps the question mark on the same line as
					// the last word.
					Add("Would you like to open the Maps application to view this route?","Voulez-vous ouvrir l'itinéraire vers cet endroit dans l'application Maps\u00A0?");
					Add("Connection error","Erreur de connexion");
					Add("Pull down","Faites glisser vers le bas");
					Add("Release to refresh","Relâchez pour actualiser");
					Add("Last update: {0}","Dernière mise à jour\u00A0: {0}");
					Add("Retrieving timeline...","Récupération de la ligne du temps...");
					Add("Follow","Suivre");
					Add("Tweet","Tweet");
					Add("Tweets","Tweets");
					Add("Followers","Suiveurs");
					Add("Send","Envoyer");
					// The \" escapes place literal double quotes inside the C# string, so the
					// value reads Mes "j'aime".
					Add("My Likes","Mes \"j'aime\"");
					Add("All","Tous");
					Add("Like","J'aime");
					Add("Unlike","Je n'aime plus");
					Add("Photo {0} of {1}","Photo {0} de {1}");
					Add("No photos","Pas de photos");
					Add("You are now logged in to Facebook. Please hit the like button.","Vous êtes à présent connecté à Facebook. Cliquez sur le bouton 'j'aime'.");
					Add("Yes","Oui");
					Add("No","Non");
					Add("Phone","Téléphone");
					Add("Email","E-mail");
					Add("Website","Site Internet");
					Add("Address","Adresse");
					Add("Contact","Contact");
					Add("Follow us on","Suivez-nous via");
					Add("Twitter","Twitter");
					Add("Facebook","Facebook");
					Add("LinkedIn","LinkedIn");
					Add("Call","Appeler");
					Add("Do you want to call {0}?","Voulez-vous appeler {0}\u00A0?");
					Add("Do you want to call number {0}?","Voulez-vous appeler le numéro {0}\u00A0?");
					Add("The call action could not be started.","L'appel ne peut être lancé");
					Add("Other","Autre");
					Add("Drawing","Dessiner");
					Add("Deployment","Déploiement");
					Add("Which Twitter account do you want to use?","Quel compte Twitter voulez-vous utiliser\u00A0?");
					Add("To interact with other users and use features such as follow, retweeting and more, please connect your account.","Pour communiquer avec d'autres utilisateurs et utiliser les options telles que suivre, retweeter et d'autres, associez votre compte.");
					Add("Your twitter accounts","Vos comptes Twitter");
					Add("No active Twitter accounts found, in order to use twitter functionality, please add your Twitter account in the Settings menu from your iPhone","Aucun compte Twitter trouvé, pour utiliser la fonctionnalité Twitter, ajoutez votre compte Twitter dans le menu Paramètres de votre iPhone.");
					Add("Accounts","Comptes");
					Add("OK","OK");
					Add("Tweet from {0}","Tweet de {0}");
					Add("ON","ACTIVÉ");
					Add("OFF","DÉSACTIVÉ");
					Add("required","obligatoire");
					Add("Notification","Nouveau message");
					Add("Map","Carte");
					Add("List","Liste");
					Add("Coming soon","Prochainement");
					Add("Protected","Protégé");
					Add("Enter a search phrase or username.","Saisissez une recherche ou un nom d'utilisateur.");
					Add("No images matched this query.","Pas de photos correspondant à cette recherche");
					Add("Folder","Dossier");
					Add("No permission to read tweets from the account @{0}.","Pas d'autorisation pour extraire des tweets du compte @{0}.");
					Add("Next >","Suivant >");
					Add("Voting is not yet allowed.","Le vote n'est pas encore autorisé.");
					Add("Voting is no longer allowed.","Le vote n'est plus autorisé.");
					Add("Vote submission failed.","Le vote n'a pas pu être exprimé.");
					Add("You have already voted.","Vous avez déjà exprimé votre vote.");
					Add("Click here to vote!","Cliquez ici pour voter\u00A0!");
					Add("Voting hasn't started yet.{0}Please come back later.","Le vote n'a pas encore commencé.{0}Veuillez revenir plus tard.");
					Add("Voting is closed. You can't vote anymore.","Le vote n'est plus autorisé.");
					Add("Your vote could not be processed.","Votre vote n'a pas pu être traité.");
					Add("The Spotify app is required to play music using Spotify.","Vous avez besoin de l'application Spotify pour pouvoir jouer de la musique.");
					Add("Retrieving data...","Récupération des données...");
					Add("Logged in as:","Connecté(e) en tant que\u00A0:");
					Add("Logged in as","Vous êtes connecté(e) en tant que");
					Add("You do not have any applications.","Vous n'avez pas encore d'applications.");
					Add("No internet connection available.","Pas de connexion avec Internet.");
					Add("<html><body><h1>Live view</h1>Go to the design website to make a live connection with this device.</body></html>","<html><body><h1>Live view</h1>Accédez au site Internet de design pour établir une connexion directe avec ce téléphone </body></html>");
					Add("Waiting for designer","Attente du designer.");
					Add("Or login with","Ou connectez-vous avec");
					Add("LiveView","LiveView");
					Add("Connect","Connecter");
					Add("The connection was closed.","La connexion a été interrompue.");
					Add("Retrying connection.","Se reconnecter.");
					Add("Start","Démarrer");
					Add("1 other device is waiting.","1\u00A0autre appareil est en attente.");
					// With 4 the French reads "4 autres appareils sont en attente.". The "D"
					// specifier is kept.
					Add("There are {0:D} devices waiting.","{0:D} autres appareils sont en attente.");
					Add("Waiting for browser...","Attente du navigateur...");
					Add("Browser connected.","Navigateur connecté");
					Add("Abort","Interrompre");
					Add("Unknown invitation.","L'invitation n'est pas connue.");
					Add("Please fill in your e-mail address and password.","Veuillez introduire votre adresse e-mail et votre mot de passe.");
					Add("You can only sign in with Facebook, Twitter or Google+ if you already have an account with www.pelvedor.com.","Vous ne pouvez vous connecter via Facebook, Twitter ou Google+ que si vous avez créé un compte sur www.pelvedor.com.");
					Add("<html><body><h1>LiveView</h1>Start LiveView in the browser to connect to this phone.</body></html>","<html><body><h1>LiveView</h1>Lancez LiveView dans le navigateur pour établir une connexion avec ce téléphone.</body></html>");
					Add("Start LiveView in the browser to connect to this phone.","Lancez LiveView dans le navigateur pour établir une connexion avec ce téléphone.");
					Add("You are logged in to multiple browsers. Pick the session you want to connect with.","Vous êtes connecté(e) sur plusieurs navigateurs. Choisissez la session avec laquelle vous voulez vous connecter.");
					Add("Session {0}","Session {0}");
					Add("Share this track via...","Partager ce morceau via...");
					Add("Share this album via...","Partager cet album via...");
					Add("Share this site via...","Partager ce site via...");
					Add("Browser","Navigateur");
					Add("Datasource not available","Source d'information indisponible");
					Add("Product not found","Produit non trouvé");
					Add("Price:","Prix\u00A0:");
					Add("Shipping:","Frais d'expédition\u00A0:");
					Add("In store:","Stock\u00A0:");
					Add("Height:","Hauteur\u00A0:");
					Add("Width:","Largeur\u00A0:");
					Add("Depth:","Profondeur\u00A0:");
					Add("Weight:","Poids\u00A0:");
					Add("Manufacturer:","Fabricant\u00A0:");
					Add("No valid category found","Aucune catégorie valide trouvée");
					// French moves the euro sign after the number and puts no-break spaces before
					// the colon and before the sign. "12" gives "Prix" + no-break space + ": 12" +
					// no-break space + "€".
					Add("Price: € {0}","Prix\u00A0: {0}\u00A0€");
					Add("You must answer this question before continuing.","Répondez d'abord à cette question avant de pouvoir continuer.");
					Add("The app is being downloaded.","L'application est en cours de téléchargement. Un peu de patience.");
					Add("Loaderror","Erreur lors du chargement");
					Add("No startpage found in the app.","L'application ne comporte pas de page de démarrage (index.html).");
					Add("The app could not be loaded.","L'application ne peut pas être chargée.");
					Add("One moment","Attendre");
					Add("Content","Contenu");
					Add("Design","Style");
					Add("Dashboard","Tableau de bord");
					Add("ACCOUNT","COMPTE");
					Add("Name","Nom");
					Add("Library","Bibliothèque");
					Add("Do you want to delete this image?","Voulez-vous supprimer cette image\u00A0?");
					Add("Your name","Votre nom");
					Add("Your email","Votre adresse e-mail");
					Add("Subject","Le sujet");
					Add("Message","Message");
					Add("The application could not be started.","L'application ne peut pas être lancée");
					Add("Application deleted","Application supprimée");
					Add("The application was deleted","L'application a été supprimée");
					Add("No Google+ account.","Pas de compte Google+.");
					Add("No facebook account.","Pas de compte Facebook.");
					Add("No Instagram account.","Pas de compte Instagram.");
					Add("No Twitter account.","Pas de compte Twitter.");
					Add("Invalid Google+ account.","Compte Google+ invalide.");
					Add("Invalid facebook account.","Compte Facebook invalide.");
					Add("This Google+ account is protected.","Le compte Google+ est protégé.");
					Add("This facebook account is protected.","Le compte Facebook est protégé.");
					Add("The account could not be accessed.","Les données n'ont pas pu être collectées.");
					Add("Google+ could not be accessed.","Échec de la connexion avec Google+.");
					Add("Facebook could not be accessed.","Échec de la connexion avec Facebook.");
					Add("Invalid Google Calendar account.","Compte Google Calendar invalide.");
					Add("The Google Calendar account is protected.","Le compte Google Calendar est protégé.");
					Add("Google Calendar could not be accessed.","Échec de la connexion avec Google Calendar.");
					Add("Edit","Éditer");
					Add("Icon","Icône");
					Add("Camera","Appareil photo");
					Add("Album","Album");
					Add("Title","Titre");
					// The slot stays after the verb: "Photo" gives "Choisir Photo".
					Add("Select {0}","Choisir {0}");
					Add("Are you sure you want to remove the image?","Êtes-vous sûr(e) de vouloir supprimer cette image\u00A0?");
					Add("example@email.com","exemple@email.com");
					Add("username","nom d’utilisateur");
					Add("Font","Police de caractères");
					Add("Colors","Couleurs");
					Add("Empty","Vide");
					Add("Background","Arrière-plan");
					Add("Connected to {0}.","Connecté(e) au compte Facebook {0}.");
					Add("No account found for user {0}.","Le compte {0} n'existe pas.");
					// Both slots keep their order, and a no-break space comes before the final
					// "?". "la source de données" and "X" give "...supprimer la source de données
					// X ?".
					Add("Are you sure you want to delete {0} {1}?","Êtes-vous sûr(e) de vouloir supprimer {0} {1}\u00A0?");
					Add("the datasource","la source de données");
					Add("the block","le bloc");
					Add("Simulator","Simulateur");
					Add("Designer","Designer");
					Add("Applications","Applications");
					Add("Application","Application");
					Add("Authorisation failed","Échec de l'autorisation");
					Add("No calendar or invalid authorisation","Pas de calendrier ou autorisation invalide");
					Add("Apply","Appliquer");
					Add("Instagram account","Compte Instagram");
					Add("My apps","Mes applications");
					Add("Failed to send mail","Échec de l'envoi");
					Add("No mailaccount","Pas de compte de courrier électronique");
					Add("No mailaccount is found on your device.","Aucun compte de courrier électronique n'a été trouvé sur votre appareil.");
					Add("Unable to send mail.","Échec de l'envoi du courrier électronique.");
					Add("Send a mail","Envoyer un e-mail");
					Add("Start application","Lancer l'application");
					Add("Place on homescreen","Emplacement sur l'écran de démarrage");
					Add("Failed to send content.","Échec de l'envoi de l'élément.");
					Add("Your YouTube has not been linked.","Votre compte YouTube n'est pas encore relié.");
					Add("Pick widget","Choisir un bloc");
					Add("Add widget","Ajouter un bloc");
					Add("Add datasource", "Ajouter source de données");
					Add("Datasource", "Source de données");
					Add("Datasources", "Sources de données");
					Add ("Instagram", "Instagram");
					Add ("Connect to Instagram.", "Se connecter à Instagram.");
					Add ("The widget needs a valid name.", "Le widget doit avoir un nom valide.");
					Add ("A datasource needs a valid name.", "La source de données doit avoir un nom valide.");
					Add ("A control needs a valid name.", "DWControl doit avoir un nom valide.");
					Add("Explanation","Explication");
					Add("Settings","Paramètres");
					Add("Unknown app code","Code d'application inconnu");
					Add("App code","Code d'application");
					Add("An update of the application was downloaded.","Une mise à jour de l'application a été téléchargée.");
					Add("Restart application","Redémarrer l'application");
					Add("Application changed","Application modifiée");
					Add("The application has changed","L'application a été modifiée.");
					Add("Reload","Recharger");
					Add("Close","Fermer");
					Add("views","vues");
					Add("Not now","Pas maintenant");
					Add("Search...","Rechercher...");
					Add("Search","Rechercher");
					Add("Loading preview...","Chargement de la prévisualisation...");
					Add("Tap the icon to refresh your preview.","Cliquez sur l'icône pour actualiser.");
					Add("Log out","Se déconnecter");
					Add("Logged out.","Vous êtes déconnecté(e).");
					Add("Password","Mot de passe");
					// The combined two-line storage key with its "\n", as in Dutch. The value also
					// uses no-break spaces before both colons. Separate single-line keys are added
					// near the end of this block.
					Add("Installed apps: {0}\nStorage used: {1}","Nombre d'applications installées\u00A0: {0}\nEspace total utilisé\u00A0: {1}");
					Add("No account yet?","Vous n'avez pas encore de compte\u00A0?");
					Add("Visit www.pelvedor.com. Create your own app and register for an account. You can view and design your app via this PelveDor app.","Rendez-vous sur www.pelvedor.com. Ici, vous créez votre propre application en un tournemain et vous pouvez vous enregistrer. Vous pouvez ensuite, par le biais de cette application PelveDor, consulter et entretenir vous-même facilement votre propre application.");
					Add("A newer version is available. Would you like to update?","Une mise à jour est disponible. Voulez-vous procéder à la mise à jour\u00A0?");
					Add("A newer version is available. Would you like to download it now?","Une mise à jour est disponible, voulez-vous la télécharger maintenant\u00A0?");
					Add("Download now","Télécharger maintenant");
					Add("Update","Mettre à jour");
					Add("Update available","Mise à jour disponible");
					Add("The application is invalid. Failed to activate.","L'application est invalide. Échec de l'activation de l'application.");
					Add("The application is invalid. (visual root is null)","L'application est invalide. (visual root is null)");
					Add("Invalid application root","Racine d'application invalide");
					Add("No main menu defined.","Il n'y a pas de menu principal défini.");
					Add("Datasource not set.","La source de données n'est pas établie.");
					Add("No valid applicationitem.","Il n'y a pas d'élément d'application valide");
					Add("Connect with Facebook","Se connecter à Facebook");
					Add("Connect with Instagram","Se connecter à Instagram");
					Add("Account name", "Nom du compte");
					Add("Connected with Facebook","Connecté(e) à Facebook");
					Add("Connected with Instagram","Connecté(e) à Instagram");
					Add("Could not connect with the facebook account {0}","Échec de la connexion avec le compte {0}.");
					Add("No username given for Instagram.","Pas de nom d'utilisateur Instagram indiqué.");
					Add("Version","Version");
					Add("Version: {0}","Version \u00A0: {0}");
					Add("Select region","Sélectionner région");
					Add("No title","Cette photo n'a pas de titre.");
					Add("No data available","Il n'y a pas de données.");
					Add("Installed apps","Applications installées");
					Add("A question from {0}","Question de l'application {0}");
					Add("Info","Info");
					Add("Build your own app for iPhone, Android or WP7 without programming on www.pelvedor.com.", "Construisez sur www.pelvedor.com, sans connaissances en programmation, votre propre application pour iPhone, Android et WP7.");
					Add("Build your own app for iPhone or Android without programming on www.pelvedor.com.", "Construisez sur www.pelvedor.com, sans connaissances en programmation, votre propre application pour iPhone et Android.");
					Add("See how your PelveDor app looks on a real iPhone. Test your content and design before your app gets published.", "Regardez à quoi ressemble votre application PelveDor sur un vrai iPhone. Testez votre contenu et votre design avant de publier votre application.");
					Add("Share via Twitter","Partager via Twitter");
					Add("Share via Facebook","Partager via Facebook");
					Add("Share via Mail","Partager via e-mail");
					Add("Rate on {0}","Évaluer dans {0}");
					Add("Mail a link","Envoyer un lien par e-mail");
					Add("Rate in Appstore","Évaluer dans App Store");
					Add("Rate in Google Play","Évaluer dans Google Play");
					Add("Powered by PelveDor | Version {0}", "Optimisé par PelveDor | Version {0}");
					Add("Login","Se connecter");
					Add("Subscribe","S'abonner");
					Add("Subscribed","Abonné(e)");
					Add("Failed to send E-mail, no valid setup for the iOS mail client found","Échec de l'envoi de l'e-mail, avez-vous bien configuré un client d'e-mail\u00A0?");
					Add("Remember me","Retenir le mot de passe");
						Add("Test your new app","Testez votre nouvelle application");
						Add("Enter your new app code","Introduisez votre nouveau code d'application");
						Add("Retweeted by {0}","Retweeté(e) par {0}");
						Add("Failed to start navigation","Échec du démarrage de la navigation");
						Add("Event not found","Événement non trouvé");
						Add("person likes this", "une personne aime");
						Add("likes", "les \"j'aime\"");
						Add("Install a new application","Installer nouvelle application");
						Add("The application is refreshing.","Actualisation de l'application en cours.");
						Add("The application is restarting.","L'application est à présent redémarrée.");
						Add("The entered password is incorrect.","Le mot de passe introduit est incorrect.");
						Add("Drawingversion","Version de dessin");
						Add("Hi,  Check out this app. Click the url to download the app: {AppUrl}","Bonjour, jetez un œil à cette application. Cliquez sur l'URL pour télécharger l'application\u00A0: {AppUrl}");
						Add("App for the smartphone: {App.Name}","App pour le smartphone\u00A0: {App.Name}");
						Add("Hi, <br><br> Check out this app. Click the url to download the app: {AppUrl}","Bonjour, <br><br> j'ai téléchargé une application intéressante. Téléchargez-la sur\u00A0: {AppUrl}");
						Add("I'm using the cool app: {App.Name}","J'utilise l'application intéressante {App.Name}");
						Add("Access denied","Accès refusé.");
						Add("There are no articles.","Il n'y a pas d'articles.");
						Add("There is no music.","Il n'y a pas de musique.");
						Add("There are no photos.","Il n'y a pas de photos.");
						Add("There are no videos.","Il n'y a pas de vidéos.");
						Add("There are no tracks.","Il n'y a pas de chansons.");
						Add("There are no events to display.","Il n'y a pas d'événements à afficher.");
						Add("No tweets using this buzzword have been found.","Pas de tweets trouvés avec ce mot à la mode.");
						Add("There are no push messages.","Il n'y a pas de notifications push.");
						Add("There are no tweets.","Il n'y a pas de tweets.");
						Add("There are no albums.","Il n'y a pas d'albums.");
						Add("There are no locations.","Il n'y a pas d'emplacements.");
						Add("There are no messages.","Il n'y a pas de messages.");
						Add("There are no urls.","Il n'y a pas d'URL...");
						Add("Password or username is missing...","Le mot de passe ou le nom d'utilisateur manque...");
						Add("No searchfield","Pas de champ de recherche");
						// French carries the "shaduwing" key here and the "shadowing" key near the
						// end of the block, each with its own value.
						Add("Your phone is now shaduwing.","Votre téléphone suit à présent pas à pas le designer.");
						Add("The connection was lost.","La connexion a été interrompue.");
						Add("This invitation {0} is not valid.","L'invitation {0} n'est pas connue.");
						Add("Waiting for designer.","Attente du designer.");
						Add("Connecting","Connecter");
						Add("No facebook account","Pas de compte Facebook");
						Add("Don't show hint next time","Ne plus afficher la suggestion");
						Add("Press here to reload the app.","Cliquez ici pour actualiser l'application.");
						Add("This application has expired","Cette application a expiré");
						Add("This app is built with PelveDor.com", "Cette application a été développée avec PelveDor.com");
						Add("This app is built with", "Cette application a été développée avec");
						Add("Do you want to close the application?", "Voulez-vous fermer l'application\u00A0?");
						Add ("The identity of the server could not be verified, would you like to open the page in Safari?", "L'identité du serveur ne peut être vérifiée, voulez-vous ouvrir la page dans Safari\u00A0?");
						Add ("Cannot verify server identity", "L'identité du serveur ne peut être vérifiée");
						Add ("Hi,<br/> I just found: <br/><br/><strong>{0}</strong><br/> {1} from the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Bonjour,<br/>je viens de trouver\u00A0: <br/><br/><strong>{0}</strong><br/> {1} dans l'application {2} et je pensais que cela pourrait vous faire plaisir. Téléchargez l'application {2} de {3}");
						Add ("Hi,<br/>I just found this info: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Bonjour,<br/>je viens de trouver cette information\u00A0: <br/><br/><strong>{0}</strong><br/> dans l'application {1} et je pensais que cela pourrait vous intéresser. Téléchargez l'application {1} de {2}");
						Add ("Hi,<br/>I just found this feed: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Bonjour,<br/>je viens de trouver ce flux\u00A0: <br/><br/><strong>{0}</strong><br/> dans l'application {1} et je pensais que cela pourrait vous intéresser. Téléchargez l'application {1} de {2}");
						Add ("Hi, <br/> I just found this picture within the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Bonjour,<br/>je viens de trouver cette belle photo dans l'application {2} et je pensais que cela pourrait aussi vous faire plaisir. Téléchargez l'application {2} de {3}");
						Add ("I found this in the {App.Name} App", "J'ai trouvé ceci dans l'application {App.Name}");
						Add ("I found this feed: '{0}' in the {1} App", "J'ai trouvé le flux\u00A0: '{0}' dans l'application {1}");
						Add ("I found this '{0} - {1} - {2}' in the {3} App", "J'ai trouvé ceci '{0} - {1} - {2}' dans l'application {3}");
						Add ("I found this picture within the {0} App", "J'ai trouvé cette photo dans l'application {0}");
						Add ("I'm listening to the podcast {0} with the {1} app: {2}", "J'écoute le podcast {0} avec l'application {1}\u00A0: {2}");
						Add ("I'm listening to {0} with the {1} app: {2}", "J'écoute {0} avec l'application {1}\u00A0: {2}");
						Add ("I'm listening to the podcast {0} with the {1} app. Download this app on {2}", "J'écoute le podcast {0} avec l'application {1}. Téléchargez cette application sur {2}");
						Add ("I'm listening to {0} with the {1} app. Download this app on {2}", "J'écoute {0} avec l'application {1}. Téléchargez cette application sur {2}");
						Add ("I found this info: '{0}' within the {1} App", "J'ai trouvé cette information\u00A0: '{0}' dans l'application {1}");
						Add ("I found this feed: '{0}' within the {1} App", "J'ai trouvé ce flux\u00A0: '{0}' dans l'application {1}");
						Add("This is a required field.", "Ceci est un champ obligatoire.");
						Add("Not a valid email address.","Ce n'est pas une adresse e-mail valide");
						Add("No image selected.", "Sélectionner une photo");
						Add("Some required fields are missing.", "Les champs obligatoires n'ont pas tous été complétés.");
						Add("The url is invalid.", "L'URL est invalide.");
						Add("Please describe the issue of your problem here...", "Décrivez votre problème ici...");
						Add("The requested page could not be opened.", "La page demandée ne peut être ouverte.");
						Add("Share this video via...", "Partager cette vidéo via...");
						Add("Share this photo via...", "Partager cette photo via...");
						Add("Check out this video!", "Regardez cette vidéo\u00A0!");
						Add("Connect?","Connecter\u00A0?");
						Add("Album not found","Album non trouvé");
						Add("Buzz","Buzz");
						Add("Disc {0}","Disque {0}");
						Add("(Empty)","(Vide)");
						Add("Delete application?","Supprimer l'application\u00A0?");
						Add("Are you sure you want to delete {0}?","Êtes-vous sûr(e) de vouloir supprimer l'application {0}\u00A0?");
						Add("Application not started","Application non lancée");
						Add("An update is available, the application will restart.","Une mise à jour est disponible, l'application est à présent relancée.");
						Add("Please fill out all fields.","Complétez tous les champs.");
						Add("We're sorry. LiveView requires WiFi.","Nous sommes désolés. Le LiveView requiert le WiFi.");
						Add("Disconnect from designer?","Interrompre la connexion avec le designer\u00A0?");
						Add("Low disk space","Espace d'écriture limité");
						Add("The amount of disk space avilable is low. This can prevent images from being displayed.","La quantité d'espace d'écriture disponible est limitée. Cela peut avoir pour conséquence que les images ne peuvent pas s'afficher.");
						Add("No buzzwords have been specified.", "Il n’y a pas de mots à la mode indiqués.");
						Add("Please enter the password","Introduisez le mot de passe");
						Add("Incorrect password","Mot de passe invalide");
					Add("The password is incorrect.","Le mot de passe est invalide.");
					Add("Sorry, we didn't recognize that...","Ceci n'est pas le Code QR correct...");
					Add("Target location","Emplacement cible");
					Add("Information","Informations");
					Add("Profile","Profil");
					Add("Not logged in","Pas connecté(e)");
					Add("Logout","Se déconnecter");
					Add("Reset all settings...","Réinitialiser tous les paramètres...");
					Add("Are you sure you want to reset all of your settings?","Êtes-vous sûr(e) de vouloir réinitialiser tous les paramètres\u00A0?");
					Add("Change userlevel to '{0}'","Changez le niveau utilisateur en '{0}'");
					Add("Log","Registre");
					Add("Mail log","Registre courrier électronique");
					Add("Technical information","Informations techniques");
					Add("Images","Images");
					Add("Data","Données");
					Add("Global","Global");
					Add("Clear","Effacer");
						Add("Disk cache","Cache disque");
						Add("Register","S'enregistrer");
						Add("Default","Standard");
						Add("Font size","Taille de la police de caractères");
						Add("Analytics","Analyses");
						Add("Push messages","Notifications push");
						Add("General","Généralités");
						Add("Authorization","Autorisation");
					Add("Administration","Administration");
					Add("Authorize devices","Autoriser");
					Add("Requests","Demander");
					Add("Granted","Octroyé");
					// The two-letter "en" key gets the language code "fr".
					Add("en","fr");
					Add("Load error","Erreur de chargement");
				// Single-line storage keys added next to the combined newline key above. The
				// second and third keep index {1}, so formatting them needs at least two
				// arguments.
				Add("Installed apps: {0}", "Applications installées : {0}");
				Add("Storage used: {1}", "Espace de stockage utilisé : {1}");
				Add("Total space occupied: {1}", "Espace total occupé : {1}");
					Add("Your phone is now shadowing.","Votre téléphone est maintenant en mode d'écoute");
						Add("Remove from cart", "Enlever du panier");
						Add("Continue shopping", "Continuer vos achats");
						Add("Add to cart", "Ajouter au panier");
						// The ">" in "Checkout >" is literal text and is kept in "Payer >". Only
						// the French block carries this key and "Cart".
						Add("Checkout >", "Payer >");
						Add("Cart", "Panier");
						Add("Your shopping cart is empty", "Votre panier est vide");
						Add("Login with your account or create a new one.", "Introduisez votre code utilisateur ou créez un nouveau compte.");
						Add("Sign in or Register", "S’identifier ou s’enregistrer");
						Add("First name", "Prénom");
						Add("Last name", "Nom de famille");
						Add("E-mail address", "Adresse email");
						Add("Company name", "Nom de société");
						Add("Optional","Optionnel");
						Add("Pickup or delivery?", "Prise en charge ou livraison?");
						Add("Pickup", "Prise en charge");
						Add("Delivery", "Livraison");
						Add("Make your selection", "Faites votre choix");
						// Repeats the earlier "Address" key with the same value, "Adresse".
						Add ("Address", "Adresse");
						Add ("Line 1", "Ligne 1");
						Add ("Line 2", "Ligne 2");
						Add ("Postal code", "Code postal");
						Add ("City", "Ville");
						Add ("Country", "Pays");
						Add ("Use contact address", "Utilisez l’adresse de contact");
						Add ("Other address", "Autre adresse");
						Add ("Notes", "Remarques");
						Add ("Submit", "Soumettre");
						Add ("Please enter all the required fields.", "Remplissez tous les champs.");
						Add ("Total", "Total");
					// Ends the French block, skipping the it, pt and ca tests, which could not
					// match "fr".
					return;
				}
				
				// Italian block. It follows the shared core list and ends with the "en", "Load
				// error", split storage and "shadowing" keys, without the shop, cart and loyalty
				// pairs.
				if(langCode == "it") {
					Add("at","a");
					Add("now","ora");
					Add("{0}s","{0}s");
					Add("{0}m","{0}m");
					Add("{0}h","{0}h");
					// Italian writes the day unit as "g". 2 gives "2g".
					Add("{0}d","{0}g");
					Add("en-Us","it-IT");
					// Italian, like German, pads the day: day 5 of month 3 gives "05-03-" and the
					// year.
					Add("MM'/'dd'/'yyyy","dd-MM-yyyy");
					Add("ddd d MMMM yyyy","ddd d MMMM yyyy");
					Add("d MMMM yyyy","d MMMM yyyy");
					Add("d MMMM","d MMMM");
					Add("MMM","MMM");
					Add("mm:ss.fff","mm:ss.fff");
					Add("h:mm tt","HH:mm");
					// "Now" and the lowercase "time" key both get forms of "ora", differing only
					// in case ("Ora" and "ora"). They are still separate keys.
					Add("Now","Ora");
					Add("date","data");
					Add("Date","Data");
					Add("time","ora");
					Add("1 minute ago","1 minuto fa");
					Add("{0} minutes ago","{0} minuti fa");
					Add("{0} hour ago","{0} ora fa");
					Add("{0} hours ago","{0} ore fa");
					// With "14:05" in the slot the value reads "Ieri a 14:05".
					Add("Yesterday at {0}","Ieri a {0}");
					Add("{0} day ago","{0} giorno fa");
					Add("{0} days ago","{0} giorni fa");
					Add("{0} week ago","{0} settimana fa");
					Add("{0} weeks ago","{0} settimane fa");
					Add("{0} month ago","{0} mese fa");
					Add("{0} months ago","{0} mesi fa");
					Add("Today","Oggi");
					Add("Yesterday","Ieri");
					Add("The day before yesterday","L’altro ieri");
					Add("is empty","è vuoto");
					Add("1 entry","1 voce");
					Add("{0:D} entries","{0:D} voci");
					Add("video","video");
					Add("videos","video");
					Add("Videos","Video");
					Add("Refreshed","Aggiornato");
					Add("PelveDor","PelveDor");
					Add("Preview","Anteprima");
					Add("Previewer","Previewer");
					Add("Comments","Commenti");
					Add("comments","commenti");
					Add("{0} talk about this","{0} parla di questo");
					// The slot moves after the opening "A". 3 gives "A 3 persone piace questo
					// elemento".
					Add("{0} people like this","A {0} persone piace questo elemento");
					Add("Add a comment...","Aggiungi un commento...");
					Add("There are no comments yet.","Non vi sono ancora commenti.");
					Add("There are no comments.","Non vi sono commenti.");
					Add("Unable to post comment.","Impossibile postare un commento.");
					Add("Post comment","Posta un commento.");
					Add("Cancel","Annulla");
					Add("Done","Fatto");
					Add("Upcoming","Prossimo");
					Add("Past","Passato");
					Add("Share this app","Condividi questa app");
					Add("I need support","Segnala un problema");
					Add("Build with PelveDor","Sviluppato con PelveDor");
					Add("Buy tickets","Acquista i biglietti");
					Add("BUY TICKET","ACQUISTA IL BIGLIETTO");
					Add("Description","Descrizione");
					Add("Event","Evento");
					Add("No events available","Nessun evento disponibile");
					Add("More","Altro");
					Add("Share","Condividi");
					Add("Alert","Messaggio");
					Add("Delete","Cancella");
					Add("Add","Aggiungi");
					Add("Show route","Mostra percorso");
					Add("Back","Indietro");
					Add("Buy","Acquista");
					Add("Loading...","Caricamento in corso...");
					Add("Loading..","Caricamento in corso...");
					Add("Loading","Caricamento in corso");
					Add("pictures","immagini");
					Add("Would you like to open the Maps application to view this route?","Desideri aprire Maps per visualizzare questo percorso?");
					Add("Connection error","Errore di connessione");
					Add("Pull down","A tendina");
					Add("Release to refresh","Lascia per aggiornare");
					Add("Last update: {0}","Ultimo aggiornamento: {0}");
					Add("Retrieving timeline...","Recupero della timeline...");
					Add("Follow","Segui");
					Add("Tweet","Tweet");
					Add("Tweets","Tweet");
					Add("Followers","Follower");
					Add("Send","Invia");
					Add("My Likes","I miei “Mi piace”");
					Add("All","Tutti");
					Add("Like","Mi piace");
					Add("Unlike","Non mi piace");
					// Slot order is kept. 3 and 10 give "Foto 3 di 10".
					Add("Photo {0} of {1}","Foto {0} di {1}");
					Add("No photos","Nessuna foto");
					Add("You are now logged in to Facebook. Please hit the like button.","Ora sei collegato a Facebook. Fai clic su Mi piace");
					Add("Yes","Sì");
					Add("No","No");
					Add("Phone","Telefono");
					Add("Email","E-mail");
					Add("Website","Sito Internet");
					Add("Address","Indirizzo");
					Add("Contact","Contatto");
					Add("Follow us on","Seguici su");
					Add("Twitter","Twitter");
					Add("Facebook","Facebook");
					Add("LinkedIn","LinkedIn");
					Add("Call","Chiama");
					Add("Do you want to call {0}?","Desideri chiamare {0}?");
					Add("Do you want to call number {0}?","Desideri chiamare il numero {0}?");
					Add("The call action could not be started.","Impossibile iniziare la chiamata.");
					Add("Other","Altro");
					Add("Drawing","Disegno");
					Add("Deployment","Schieramento");
					Add("Which Twitter account do you want to use?","Quale account Twitter desideri utilizzare?");
					Add("To interact with other users and use features such as follow, retweeting and more, please connect your account.","Per interagire con altri utenti e utilizzare funzioni come Segui, Retweet e altro devi fare il login al tuo account.");
					Add("Your twitter accounts","I tuoi account Twitter");
					Add("No active Twitter accounts found, in order to use twitter functionality, please add your Twitter account in the Settings menu from your iPhone","Nessun account Twitter attivo trovato. Per utilizzare la funzionalità Twitter aggiungi il tuo account Twitter mediante il menu Impostazioni del tuo iPhone.");
					Add("Accounts","Account");
					Add("OK","OK");
					Add("Tweet from {0}","Tweet da {0}");
					// "ON" and "OFF" keep their English text in Italian.
					Add("ON","ON");
					Add("OFF","OFF");
					Add("required","richiesto");
					Add("Notification","Notifica");
					Add("Map","Mappa");
					Add("List","Elenco");
					Add("Coming soon","Presto disponibile");
					Add("Protected","Protetto");
					Add("Enter a search phrase or username.","Inserisci una frase di ricerca o un nome utente.");
					Add("No images matched this query.","Nessuna immagine corrispondente alla ricerca.");
					Add("Folder","Cartella");
					Add("No permission to read tweets from the account @{0}.","Nessun permesso per leggere Tweet dall’account @{0}.");
					Add("Next >","Successivo >");
					Add("Voting is not yet allowed.","Voto non ancora permesso.");
					Add("Voting is no longer allowed.","Voto non più permesso.");
					Add("Vote submission failed.","Invio del voto fallito.");
					Add("You have already voted.","Hai già votato.");
					Add("Click here to vote!","Fai clic qui per votare!");
					Add("Voting hasn't started yet.{0}Please come back later.","Il voto non è ancora iniziato.{0}Riprova più tardi.");
					Add("Voting is closed. You can't vote anymore.","Il voto è chiuso. Non puoi più votare.");
					Add("Your vote could not be processed.","Il tuo voto non può essere elaborato.");
					Add("The Spotify app is required to play music using Spotify.","È richiesta l’app Spotify per ascoltare musica utilizzando Spotify.");
					Add("Retrieving data...","Recupero dati...");
					Add("Logged in as:","Benvenuto/a:");
					Add("Logged in as","Benvenuto/a");
					Add("You do not have any applications.","Non hai applicazioni.");
					Add("No internet connection available.","Nessuna connessione Internet disponibile.");
					Add("<html><body><h1>Live view</h1>Go to the design website to make a live connection with this device.</body></html>","<html><body><h1>Live view</h1>Vai al sito di progettazione per creare una connessione live con questo dispositivo.</body></html>");
					Add("Waiting for designer","In attesa di Designer");
					Add("Or login with","O accedi con");
					Add("LiveView","LiveView");
					Add("Connect","Connetti");
					Add("The connection was closed.","La connessione è stata chiusa.");
					Add("Retrying connection.","Riconnetti.");
					Add("Start","Avvia");
					Add("1 other device is waiting.","1 altro dispositivo in attesa.");
					Add("There are {0:D} devices waiting.","Vi sono {0:D} dispositivi in attesa.");
					Add("Waiting for browser...","In attesa del browser...");
					Add("Browser connected.","Browser connesso.");
					Add("Abort","Annulla");
					Add("Unknown invitation.","Invito sconosciuto.");
					Add("Please fill in your e-mail address and password.","Inserisci il tuo indirizzo e-mail e password.");
					Add("You can only sign in with Facebook, Twitter or Google+ if you already have an account with www.pelvedor.com.","Puoi solo accedere tramite Facebook, Twitter o Google+ se disponi già di un account con www.pelvedor.com.");
					Add("<html><body><h1>LiveView</h1>Start LiveView in the browser to connect to this phone.</body></html>","<html><body><h1>LiveView</h1>Avvia LiveView nel browser per connettere questo telefono.</body></html>");
					Add("Start LiveView in the browser to connect to this phone.","Avvia LiveView nel browser per connettere questo telefono.");
					Add("You are logged in to multiple browsers. Pick the session you want to connect with.","Hai fatto il login a più browser. Seleziona la sessione con la quale desideri collegarti.");
					Add("Session {0}","Sessione {0}");
					Add("Share this track via...","Condividi questo brano tramite...");
					Add("Share this album via...","Condividi questo album tramite...");
					Add("Share this site via...","Condividi questo sito tramite...");
					Add("Browser","Browser");
					Add("Datasource not available","Origine dei dati non disponibile");
					Add("Product not found","Prodotto non trovato");
					Add("Price:","Prezzo:");
					Add("Shipping:","Spedizione:");
					Add("In store:","In store:");
					Add("Height:","Altezza:");
					Add("Width:","Larghezza:");
					Add("Depth:","Profondità:");
					Add("Weight:","Peso:");
					Add("Manufacturer:","Produttore:");
					Add("No valid category found","Nessuna categoria valida trovata");
					Add("Price: € {0}","Prezzo: € {0}");
					Add("You must answer this question before continuing.","Devi rispondere a questa domanda prima di continuare.");
					Add("The app is being downloaded.","Scaricamento app in corso.");
					Add("Loaderror","Errore di caricamento");
					Add("No startpage found in the app.","Pagina iniziale della app non trovata.");
					Add("The app could not be loaded.","Impossibile caricare la app.");
					Add("One moment","Un attimo");
					Add("Content","Contenuto");
					Add("Design","Design");
					Add("Dashboard","Dashboard");
					Add("ACCOUNT","ACCOUNT");
					Add("Name","Nome");
					Add("Library","Libreria");
					Add("Do you want to delete this image?","Desideri cancellare questa immagine?");
					Add("Your name","Il tuo nome");
					Add("Your email","La tua e-mail");
					Add("Subject","Oggetto");
					Add("Message","Messaggio");
					Add("The application could not be started.","Impossibile avviare l’applicazione.");
					Add("Application deleted","Applicazione cancellata");
					Add("The application was deleted","L’applicazione è stata cancellata.");
					Add("No Google+ account.","Nessun account Google+.");
					Add("No facebook account.","Nessun account Facebook.");
					Add("No Instagram account.","Nessun account Instagram.");
					Add("No Twitter account.","Nessun account Twitter.");
					Add("Invalid Google+ account.","Account Google+ non valido.");
					Add("Invalid facebook account.","Account Facebook non valido.");
					Add("This Google+ account is protected.","Questo account Google+ è protetto.");
					Add("This facebook account is protected.","Questo account Facebook è protetto.");
					Add("The account could not be accessed.","Impossibile accedere a questo account.");
					Add("Google+ could not be accessed.","Impossibile accedere a Google+.");
					Add("Facebook could not be accessed.","Impossibile accedere a Facebook.");
					Add("Invalid Google Calendar account.","Account Google Calendar non valido.");
					Add("The Google Calendar account is protected.","Account Google Calendar protetto.");
					Add("Google Calendar could not be accessed.","Impossibile accedere a Google Calendar.");
					Add("Edit","Modifica");
					Add("Icon","Icona");
					Add("Camera","Videocamera");
					Add("Album","Album");
					Add("Title","Titolo");
					Add("Select {0}","Seleziona {0}");
					Add("Are you sure you want to remove the image?","Sei sicuro di voler cancellare questa immagine?");
					Add("example@email.com","esempio@email.com");
					Add("username","nome utente");
					Add("Font","Carattere");
					Add("Colors","Colori");
					Add("Empty","Vuoto");
					Add("Background","Sfondo");
					Add("Connected to {0}.","Connesso a {0}.");
					Add("No account found for user {0}.","Nessun account trovato per l’utente {0}.");
					Add("Are you sure you want to delete {0} {1}?","Sei sicuro di voler cancellare {0} {1}?");
					Add("the datasource","l’origine dei dati");
					Add("the block","il blocco");
					Add("Simulator","Simulator");
					Add("Designer","Designer");
					Add("Applications","Applicazioni");
					Add("Application","Applicazione");
					Add("Authorisation failed","Autorizzazione fallita");
					Add("No calendar or invalid authorisation","Nessun calendario o autorizzazione non valida");
					Add("Apply","Applica");
					Add("Instagram account","Account Instagram.");
					Add("My apps","Le mie app");
					Add("Failed to send mail","Invio mail non riuscito");
					Add("No mailaccount","Nessun account e-mail");
					Add("No mailaccount is found on your device.","Nessun account e-mail trovato nel tuo dispositivo");
					Add("Unable to send mail.","Impossibile inviare un’e-mail");
					Add("Send a mail","Invia un’e-mail");
					Add("Start application","Avvia applicazione");
					Add("Place on homescreen","Posiziona su schermata iniziale");
					Add("Failed to send content.","Invio contenuto non riuscito.");
					Add("Your YouTube has not been linked.","Il tuo account YouTube non è stato linkato.");
					Add("Pick widget","Seleziona widget");
					Add("Add widget","Aggiungi widget");
					Add("Add datasource", "Aggiungi origine dati");
					Add("Datasource", "Origine dati");
					Add("Datasources", "Origini dati");
					Add ("Instagram", "Instagram");
					Add ("Connect to Instagram.", "Connetti a Instagram.");
					Add ("The widget needs a valid name.", "Il widget necessita di un nome valido.");
					Add ("A datasource needs a valid name.", "L’origine dei dati necessita di un nome valido.");
					Add ("A control needs a valid name.", "Un controllo necessita di un nome valido.");
					Add("Explanation","Spiegazione");
					Add("Settings","Impostazioni");
					Add("Unknown app code","Codice app sconosciuto");
					Add("App code","Codice app");
					Add("An update of the application was downloaded.","È stato scaricato un aggiornamento per l’applicazione.");
					Add("Restart application","Riavvia applicazione");
					Add("Application changed","Applicazione modificata");
					Add("The application has changed","L’applicazione è stata modificata");
					Add("Reload","Ricarica");
					Add("Close","Chiudi");
					Add("views","visualizzazioni");
					Add("Not now","Non ora");
					Add("Search...","Ricerca in corso...");
					Add("Search","Ricerca");
					Add("Loading preview...","Caricamento anteprima in corso...");
					Add("Tap the icon to refresh your preview.","Fai tap sull’icona per aggiornare l’anteprima.");
					Add("Log out","Esci");
					Add("Logged out.","Uscita effettuata.");
					Add("Password","Password");
					// The combined two-line storage key with "\n". Italian also adds the
					// single-line keys near the end of this block.
					Add("Installed apps: {0}\nStorage used: {1}","App installate: {0}\nMemoria utilizzata: {1}");
					Add("No account yet?","Non disponi ancora di un account?");
					Add("Visit www.pelvedor.com. Create your own app and register for an account. You can view and design your app via this PelveDor app.","Visita www.pelvedor.com. Qui puoi creare le tue app in un attimo e registrarti. Questa app di PelveDor ti permette di visualizzare e sviluppare la tua app.");
					Add("A newer version is available. Would you like to update?","È disponibile una versione più recente. Desideri fare l’aggiornamento?");
					Add("A newer version is available. Would you like to download it now?","È disponibile una versione più recente. Desideri scaricarla ora?");
					Add("Download now","Scarica ora");
					Add("Update","Aggiorna");
					Add("Update available","Aggiornamento disponibile");
					Add("The application is invalid. Failed to activate.","L’applicazione non è valida. Attivazione non riuscita.");
					Add("The application is invalid. (visual root is null)","L’applicazione non è valida. (root visiva nulla)");
					Add("Invalid application root","Root applicazione non valida");
					Add("No main menu defined.","Nessun menu principale definito.");
					Add("Datasource not set.","Origine dati non impostata.");
					Add("No valid applicationitem.","Nessun elemento applicazione valido.");
					Add("Connect with Facebook","Connetti con Facebook");
					Add("Connect with Instagram","Connetti con Instagram");
					Add("Account name", "Nome account");
					Add("Connected with Facebook","Connesso con Facebook");
					Add("Connected with Instagram","Connesso con Instagram");
					Add("Could not connect with the facebook account {0}","Impossibile connettersi tramite l’account Facebook {0}");
					Add("No username given for Instagram.","Nessun nome utente indicato per Instagram.");
					Add("Version","Versione");
					Add("Version: {0}","Versione: {0}");
					Add("Select region","Seleziona regione");
					Add("No title","Nessun titolo");
					Add("No data available","Nessun dato disponibile");
					Add("Installed apps","App installate");
					Add("A question from {0}","Domanda da {0}");
					Add("Info","Info");
					Add("Build your own app for iPhone, Android or WP7 without programming on www.pelvedor.com.", "Costruisci la tua app per iPhone, Android o WP7 senza conoscenze informatiche su www.pelvedor.com.");
					Add("Build your own app for iPhone or Android without programming on www.pelvedor.com.", "Costruisci la tua app per iPhone o Android senza conoscenze informatiche su www.pelvedor.com.");
					Add("See how your PelveDor app looks on a real iPhone. Test your content and design before your app gets published.", "Visualizza l’aspetto della tua app PelveDor su un vero iPhone. Prova il contenuto e il design prima di pubblicare la tua app.");
					Add("Share via Twitter","Condividi tramite Twitter");
					Add("Share via Facebook","Condividi tramite Facebook");
					Add("Share via Mail","Condividi tramite e-mail");
					Add("Rate on {0}","Valuta in {0}");
					Add("Mail a link","Invia un link");
					Add("Rate in Appstore","Valuta in App Store");
					Add("Rate in Google Play","Valuta in Google Play");
					Add("Powered by PelveDor | Version {0}", "Powered by PelveDor | Versione {0}");
					Add("Login","Accedi");
					Add("Subscribe","Iscriviti");
					Add("Subscribed","Iscritto");
					Add("Failed to send E-mail, no valid setup for the iOS mail client found","E-mail non inviata, nessuna impostazione valida trovata per client mail iOS");
					Add("Remember me","Memorizza password");
						Add("Test your new app","Prova la tua nuova app");
						Add("Enter your new app code","Inserisci il tuo codice app nuovo");
						Add("Retweeted by {0}","Ritwittato da {0}");
						Add("Failed to start navigation","Avvio navigazione non riuscito");
						Add("Event not found","Evento non trovato");
						Add("person likes this", "persone piace questo elemento");
						Add("likes", "piace");
						Add("Install a new application","Installa una nuova applicazione");
						Add("The application is refreshing.","Aggiornamento dell’applicazione in corso.");
						Add("The application is restarting.","Riavvio dell’applicazione in corso.");
						Add("The entered password is incorrect.","Password inserita non corretta.");
						Add("Drawingversion","Versione Drawing");
						Add("Hi,  Check out this app. Click the url to download the app: {AppUrl}","Ciao, guarda questa app. Fai clic sull’url per scaricare la app: {AppUrl}");
						Add("App for the smartphone: {App.Name}","App per Smartphone: {App.Name}");
						Add("Hi, <br><br> Check out this app. Click the url to download the app: {AppUrl}","Ciao, <br><br> guarda questa app. Fai clic sull’url per scaricare la app: {AppUrl}");
						Add("I'm using the cool app: {App.Name}","Sto utilizzando questa app fantastica: {App.Name}");
						Add("Access denied","Accesso negato");
						Add("There are no articles.","Nessun articolo presente.");
						Add("There is no music.","Nessun brano musicale presente.");
						Add("There are no photos.","Nessuna foto presente.");
						Add("There are no videos.","Nessun video presente.");
						Add("There are no tracks.","Nessun brano presente.");
						Add("There are no events to display.","Nessun evento da visualizzare.");
						Add("No tweets using this buzzword have been found.","Nessun tweet con questa espressione trovato.");
						Add("There are no push messages.","Nessuna notifica push.");
						Add("There are no tweets.","Nessun tweet.");
						Add("There are no albums.","Nessun album.");
						Add("There are no locations.","Nessun luogo.");
						Add("There are no messages.","Nessun messaggio.");
						Add("There are no urls.","Nessuna url.");
						Add("Password or username is missing...","Password o nome utente mancante...");
						Add("No searchfield","Nessun campo di ricerca");
						Add("Your phone is now shaduwing.","Il tuo telefono sta attualmente utilizzando i dati del Designer.");
						Add("The connection was lost.","La connessione è stata persa.");
						Add("This invitation {0} is not valid.","Questo invito {0} non è valido.");
						Add("Waiting for designer.","In attesa di Designer");
						Add("Connecting","In connessione");
						Add("No facebook account","Nessun account Facebook");
						Add("Don't show hint next time","Non mostrarmi i risultati la prossima volta");
						Add("Press here to reload the app.","Premi qui per ricaricare l’app.");
						Add("This application has expired","Il periodo di prova di questa applicazione è scaduto.");
						Add("This app is built with PelveDor.com", "Questa applicazione è sviluppata con PelveDor.com.");
						Add("This app is built with", "Questa applicazione è sviluppata con");
						Add("Do you want to close the application?", "Desideri chiudere questa applicazione?");
						Add ("The identity of the server could not be verified, would you like to open the page in Safari?", "Impossibile verificare l’identità del server. Desideri aprire la pagina in Safari?");
						Add ("Cannot verify server identity", "Impossibile verificare l’identità del server.");
						Add ("Hi,<br/> I just found: <br/><br/><strong>{0}</strong><br/> {1} from the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Ciao,<br/> Ho appena trovato: <br/><br/><strong>{0}</strong><br/> {1} nella App {2} e penso che ti possa interessare. Scarica la {2} App da {3}");
						Add ("Hi,<br/>I just found this info: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Ciao,<br/>Ho appena trovato questa info: <br/><br/><strong>{0}</strong><br/><br/> nella App {1}e penso che ti possa interessare. Scarica la app {1} da {2}");
						Add ("Hi,<br/>I just found this feed: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Ciao,<br/>Ho appena trovato questo feed: <br/><br/><strong>{0}</strong><br/><br/> nella App {1} e penso che ti possa interessare. Scarica la app {1} da {2}");
						Add ("Hi, <br/> I just found this picture within the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Ciao,<br/>Ho appena trovato questa immagine nella App {2} e penso che ti possa interessare. Scarica la {2} App da {3}");
						Add ("I found this in the {App.Name} App", "L’ho trovata nella app {App.Name}");
						Add ("I found this feed: '{0}' in the {1} App", "Ho trovato questo feed: '{0}' nella app {1}");
						Add ("I found this '{0} - {1} - {2}' in the {3} App", "Ho trovato questo '{0} - {1} - {2}' nella app {3}");
						Add ("I found this picture within the {0} App", "Ho trovato questa immagine nella app {0}");
						Add ("I'm listening to the podcast {0} with the {1} app: {2}", "Sto ascoltando il podcast {0} con la app {1}: {2}");
						Add ("I'm listening to {0} with the {1} app: {2}", "Sto ascoltando {0} con la app {1}: {2}");
						Add ("I'm listening to the podcast {0} with the {1} app. Download this app on {2}", "Sto ascoltando il podcast {0} con la app {1}. Scarica questa app su {2}");
						Add ("I'm listening to {0} with the {1} app. Download this app on {2}", "Sto ascoltando {0} con la app {1}. Scarica questa app su {2}");
						Add ("I found this info: '{0}' within the {1} App", "Ho trovato questa info: '{0}' nella app {1}");
						Add ("I found this feed: '{0}' within the {1} App", "Ho trovato questo feed: '{0}' nella app {1}");
						Add("This is a required field.", "Campo obbligatorio.");
						Add("Not a valid email address.","Nessun indirizzo e-mail valido.");
						Add("No image selected.", "Nessuna immagine selezionata.");
						Add("Some required fields are missing.", "Alcuni campi richiesti sono mancanti.");
						Add("The url is invalid.", "URL non valida.");
						Add("Please describe the issue of your problem here...", "Descrivi il tuo problema qui...");
						Add("The requested page could not be opened.", "Impossibile aprire la pagina richiesta.");
						Add("Share this video via...", "Condividi questo video tramite...");
						Add("Share this photo via...", "Condividi questa foto tramite...");
						Add("Check out this video!", "Guarda questo video!");
						Add("Connect?","Connettersi?");
						Add("Album not found","Album non trovato");
						Add("Buzz","Buzz");
						Add("Disc {0}","Disco {0}");
						Add("(Empty)","(Vuoto)");
						Add("Delete application?","Cancella l’applicazione?");
						Add("Are you sure you want to delete {0}?","Sei sicuro di voler cancellare {0}?");
						Add("Application not started","Applicazione non avviata");
						Add("An update is available, the application will restart.","Aggiornamento disponibile, l’applicazione verrà riavviata.");
						Add("Please fill out all fields.","Compila tutti i campi.");
						Add("We're sorry. LiveView requires WiFi.","Siamo spiacenti. LiveView richiede il WiFi.");
						Add("Disconnect from designer?","Disconnettersi da Designer?");
						Add("Low disk space","Spazio disco insufficiente");
						Add("The amount of disk space avilable is low. This can prevent images from being displayed.","Lo spazio disco è insufficiente. Questo può impedire la visualizzazione delle immagini.");
						Add("No buzzwords have been specified.", "Nessuna espressione specificata.");
						Add("Please enter the password","Inserire la password.");
						Add("Incorrect password","Password errata");
					Add("The password is incorrect.","La Password non è corretta.");
					Add("Sorry, we didn't recognize that...","QR code errato...");
					Add("Target location","Posizione target");
					Add("Information","Informazioni");
					Add("Profile","Profilo");
					Add("Not logged in","Accesso non effettuato");
					Add("Logout","Esci");
					Add("Reset all settings...","Resetta tutte le impostazioni...");
					Add("Are you sure you want to reset all of your settings?","Sei sicuro di voler resettare tutte le impostazioni?");
					Add("Change userlevel to '{0}'","Modifica livello utente a '{0}'");
					Add("Log","Registro");
					Add("Mail log","Registro e-mail");
					Add("Technical information","Informazioni tecniche");
					Add("Images","Immagini");
					Add("Data","Dati");
					Add("Global","Globale");
					Add("Clear","Cancella");
						Add("Disk cache","Cache disco");
						Add("Register","Registra");
						Add("Default","Default");
						Add("Font size","Dimensioni carattere");
						Add("Analytics","Dati analitici");
						Add("Push messages","Notifiche push");
						Add("General","Generale");
						Add("Authorization","Autorizzazione");
					Add("Administration","Amministrazione");
					Add("Authorize devices","Autorizza dispositivi");
					Add("Requests","Richieste");
					Add("Granted","Riconosciuto");
					// The two-letter "en" key gets "e" here.
					Add("en","e");
					Add("Load error","Errore di caricamento");
				// Single-line storage keys alongside the combined key above. The last two keep
				// index {1}.
				Add("Installed apps: {0}", "App installate: {0}");
				Add("Storage used: {1}", "Memoria utilizzata: {1}");
				Add("Total space occupied: {1}", "Spazio totale occupato: {1}");
					// The "shadowing" spelling. The "shaduwing" key appears earlier in this block
					// with the same Italian value.
					Add("Your phone is now shadowing.","Il tuo telefono sta attualmente utilizzando i dati del Designer.");
					// Ends the Italian block. The pt and ca tests that follow could not match
					// "it".
					return;
				}
				// Portuguese block. It has the shared core list, the split storage keys, a
				// "shadowing" key and "Route".
				if(langCode == "pt") {
					Add("at","às");
					Add("now","agora");
					Add("{0}s","{0}s");
					Add("{0}m","{0}m");
					Add("{0}h","{0}h");
					Add("{0}d","{0}d");
					// The culture name here is "pt-PT".
					Add("en-Us","pt-PT");
					Add("MM'/'dd'/'yyyy","d-MM-yyyy");
					Add("ddd d MMMM yyyy","ddd d MMMM yyyy");
					Add("d MMMM yyyy","d MMMM yyyy");
					Add("d MMMM","d MMMM");
					Add("MMM","MMM");
					Add("mm:ss.fff","mm:ss.fff");
					Add("h:mm tt","HH:mm");
					Add("Now","Agora");
					Add("date","data");
					Add("Date","Data");
					Add("time","hora");
					// Portuguese puts "Há" before the number. 5 gives "Há 5 minutos" through the
					// plural key below.
					Add("1 minute ago","Há 1 minuto");
					Add("{0} minutes ago","Há {0} minutos");
					Add("{0} hour ago","Há {0} hora");
					Add("{0} hours ago","Há {0} horas");
					Add("Yesterday at {0}","Ontem às {0}");
					Add("{0} day ago","Há {0} dia");
					Add("{0} days ago","Há {0} dias");
					Add("{0} week ago","Há {0} semana");
					Add("{0} weeks ago","Há {0} semanas");
					Add("{0} month ago","Há {0} mês");
					Add("{0} months ago","Há {0} meses");
					Add("Today","Hoje");
					Add("Yesterday","Ontem");
					Add("The day before yesterday","Anteontem");
					Add("is empty","está vazio");
					Add("1 entry","1 entrada");
					Add("{0:D} entries","{0:D} entradas");
					Add("video","vídeo");
					Add("videos","vídeos");
					Add("Videos","Vídeos");
					Add("Refreshed","Atualizado");
					Add("PelveDor","PelveDor");
					Add("Preview","Pré-visualização");
					Add("Previewer","Previewer");
					Add("Comments","Comentários");
					Add("comments","comentários");
					Add("{0} talk about this","{0} estão falando sobre isso");
					// The slot starts the value. 3 gives "3 curtiram isso".
					Add("{0} people like this","{0} curtiram isso");
					Add("Add a comment...","Escreva um comentário…");
					Add("There are no comments yet.","Ainda não há comentários.");
					Add("There are no comments.","Não há comentários.");
					Add("Unable to post comment.","Não foi possível postar o comentário.");
					Add("Post comment","Postar um comentário");
					Add("Cancel","Cancelar");
					Add("Done","Concluído");
					Add("Upcoming","Futuramente");
					Add("Past","Passado");
					Add("Share this app","Compartilhar este app");
					Add("I need support","Eu preciso de suporte");
					Add("Build with PelveDor","Construído com PelveDor");
					Add("Buy tickets","Comprar ingressos");
					Add("BUY TICKET","COMPRAR BILHETE");
					Add("Description","Descrição");
					Add("Event","Evento");
					Add("No events available","Não há eventos");
					Add("More","Mais");
					Add("Share","Compartilhar");
					Add("Alert","Alerta");
					Add("Delete","Excluir");
					Add("Add","Adicionar");
					Add("Show route","Mostrar rota");
					Add("Back","Voltar");
					Add("Buy","Comprar");
					Add("Loading...","Carregando...");
					Add("Loading..","Carregando..");
					Add("Loading","Carregando");
					Add("pictures","fotos");
					Add("Would you like to open the Maps application to view this route?","Gostaria de abrir o aplicativo Mapas para ver esta rota?");
					Add("Connection error","Erro de conexão");
					Add("Pull down","Puxe para baixo");
					Add("Release to refresh","Solte para atualizar");
					Add("Last update: {0}","Última atualização: {0}");
					Add("Retrieving timeline...","Recuperando linha do tempo…");
					Add("Follow","Seguir");
					Add("Tweet","Tweet");
					Add("Tweets","Tweets");
					Add("Followers","Seguidores");
					Add("Send","Enviar");
					Add("My Likes","Minhas opções curtir");
					Add("All","Todas");
					Add("Like","Curtir");
					Add("Unlike","Curtir (desfazer)");
					// Slot order is kept. 3 and 10 give "Foto 3 de 10".
					Add("Photo {0} of {1}","Foto {0} de {1}");
					Add("No photos","Não há fotos");
					Add("You are now logged in to Facebook. Please hit the like button.","Agora você está conectado no Facebook. Por favor clique em 'Curtir'.");
					Add("Yes","Sim");
					Add("No","Não");
					Add("Phone","Telefone");
					Add("Email","Email");
					Add("Website","Site");
					Add("Address","Endereço");
					Add("Contact","Contato");
					Add("Follow us on","Siga-nos em");
					Add("Twitter","Twitter");
					Add("Facebook","Facebook");
					Add("LinkedIn","LinkedIn");
					Add("Call","Chamar");
					Add("Do you want to call {0}?","Quer chamar {0}?");
					Add("Do you want to call number {0}?","Quer chamar o número {0}?");
					Add("The call action could not be started.","Não foi possível iniciar a chamada.");
					Add("Other","Outro");
					Add("Drawing","Desenhar");
					Add("Deployment","Desenvolvimento");
					Add("Which Twitter account do you want to use?","Qual conta Twitter você quer usar?");
					Add("To interact with other users and use features such as follow, retweeting and more, please connect your account.","Para interagir com outros usuários e usar recursos como seguir e retweet, por favor conecte sua conta.");
					Add("Your twitter accounts","Suas contas Twitter.");
					Add("No active Twitter accounts found, in order to use twitter functionality, please add your Twitter account in the Settings menu from your iPhone","Não foram encontradas contas Twitter ativas, para continuar usando a funcionalidade de Twitter, por favor adicione sua conta Twitter no menu de configurações do seu iPhone.");
					Add("Accounts","Contas");
					Add("OK","OK");
					Add("Tweet from {0}","Tweet de {0}");
					Add("ON","Ligado");
					Add("OFF","Desligado");
					Add("required","Obrigatório");
					Add("Notification","Notificação");
					Add("Map","Mapa");
					Add("List","Lista");
					Add("Coming soon","Em breve");
					Add("Protected","Protegido");
					Add("Enter a search phrase or username.","Digite uma pesquisa ou um nome de usuário");
					Add("No images matched this query.","Não foram encontradas imagens para essa consulta.");
					Add("Folder","Pasta");
					Add("No permission to read tweets from the account @{0}.","Você não tem permissão para ler os tweets da conta @{0}.");
					Add("Next >","Próximo >");
					Add("Voting is not yet allowed.","Votar ainda não é permitido.");
					Add("Voting is no longer allowed.","Não é mais permitido votar.");
					Add("Vote submission failed.","Não foi possível enviar o voto.");
					Add("You have already voted.","Você já votou.");
					Add("Click here to vote!","Clique aqui para votar!");
					Add("Voting hasn't started yet.{0}Please come back later.","A votação ainda não começou. {0}Por favor, volte mais tarde.");
					Add("Voting is closed. You can't vote anymore.","A votação está encerrada. Você não pode votar mais.");
					Add("Your vote could not be processed.","Não foi possível processar seu voto.");
					Add("The Spotify app is required to play music using Spotify.","O app Spotify é necessário para tocar música usando Spotify.");
					Add("Retrieving data...","Recuperando dados…");
					Add("Logged in as:","Conectado como:");
					Add("Logged in as","Conectado como");
					Add("You do not have any applications.","Você ainda não tem aplicativos.");
					Add("No internet connection available.","Não está conectado à internet.");
					Add("<html><body><h1>Live view</h1>Go to the design website to make a live connection with this device.</body></html>","<html><body><h1>Live view</h1>Vá para o site do projeto para fazer uma conexão ao vivo com este dispositivo.</body></html>");
					Add("Waiting for designer","Esperando o designer");
					Add("Or login with","ou faça login com");
					Add("LiveView","LiveView");
					Add("Connect","Conectar");
					Add("The connection was closed.","A conexão foi terminada.");
					Add("Retrying connection.","Nova tentativa de conexão.");
					Add("Start","Começar");
					Add("1 other device is waiting.","1 outro dispositivo está esperando.");
					Add("There are {0:D} devices waiting.","Ainda esperam {0} dispositivos.");
					Add("Waiting for browser...","Esperando o navegador…");
					Add("Browser connected.","Navegador conectado.");
					Add("Abort","Abortar");
					Add("Unknown invitation.","Convite desconhecido.");
					Add("Please fill in your e-mail address and password.","Por favor digite seu email e senha.");
					Add("You can only sign in with Facebook, Twitter or Google+ if you already have an account with www.pelvedor.com.","Você só pode entrar com Facebook, Twitter ou Google+, se você já tiver uma conta com www.pelvedor.com.");
					Add("<html><body><h1>LiveView</h1>Start LiveView in the browser to connect to this phone.</body></html>","<html><body><h1>LiveView</h1>Inicie LiveView no navegador para se conectar a este dispositivo.</body></html>");
					Add("Start LiveView in the browser to connect to this phone.","Inicie LiveView no navegador para se conectar a este dispositivo.");
					Add("You are logged in to multiple browsers. Pick the session you want to connect with.","Você está conectado com vários navegadores. Escolha com qual sessão você se deseja conectar.");
					Add("Session {0}","Sessão {0}");
					Add("Share this track via...","Compartilhe esta faixa via…");
					Add("Share this album via...","Compartilhe este álbum via…");
					Add("Share this site via...","Compartile este site via…");
					Add("Browser","Navegador");
					Add("Datasource not available","Fonte de dados não disponível");
					Add("Product not found","Produto não encontrado");
					Add("Price:","Preço:");
					Add("Shipping:","Envio:");
					Add("In store:","Em estoque:");
					Add("Height:","Altura:");
					Add("Width:","Largura:");
					Add("Depth:","Profundidade:");
					Add("Weight:","Peso:");
					Add("Manufacturer:","Fabricante:");
					Add("No valid category found","Nenhuma categoria válida encontrada");
					Add("Price: € {0}","Preço: ‚Ç¨ {0}");
					Add("You must answer this question before continuing.","Você deve responder a essa pergunta antes de continuar.");
					Add("The app is being downloaded.","O app está sendo baixado.");
					Add("Loaderror","Erro de carregamento");
					Add("No startpage found in the app.","Não foi encontrada uma página inicial no app.");
					Add("The app could not be loaded.","O app não pôde ser carregado.");
					Add("One moment","Um momento");
					Add("Content","Conteúdo");
					Add("Design","Design");
					Add("Dashboard","Dashboard");
					// This block uses the mixed-case key "Account", as the ca block does, while
					// nl, es, de, fr and it use "ACCOUNT". The two are different strings.
					Add("Account","Conta");
					Add("Name","Nome");
					Add("Library","Biblioteca");
					Add("Do you want to delete this image?","Você quer apagar esta imagem?");
					Add("Your name","Seu nome");
					Add("Your email","Seu email");
					Add("Subject","Assunto");
					Add("Message","Mensagem");
					Add("The application could not be started.","O aplicativo não pôde ser iniciado.");
					Add("Application deleted","Aplicativo eliminado");
					Add("The application was deleted","O aplicativo foi eliminado.");
					Add("No Google+ account.","Nenhuma conta Google+.");
					Add("No facebook account.","Nenhuma conta Facebook.");
					Add("No Instagram account.","Nenhuma conta Instagram.");
					Add("No Twitter account.","Nenhuma conta Twitter.");
					Add("Invalid Google+ account.","Conta Google+ inválida.");
					Add("Invalid facebook account.","Conta Facebook inválida.");
					Add("This Google+ account is protected.","Esta conta Google+ está protegida.");
					Add("This facebook account is protected.","Esta conta Facebook está protegida.");
					Add("The account could not be accessed.","Esta conta não pôde ser acessada.");
					Add("Google+ could not be accessed.","Google+ não pôde ser acessado.");
					Add("Facebook could not be accessed.","Facebook não pôde ser acessado.");
					Add("Invalid Google Calendar account.","Conta Google Calendar inválida.");
					Add("The Google Calendar account is protected.","Esta conta Google Calendar está protegida.");
					Add("Google Calendar could not be accessed.","Google Calendar não pôde ser acessado.");
					Add("Edit","Editar");
					Add("Icon","Ícone");
					Add("Camera","Câmera");
					Add("Album","Álbum");
					Add("Title","Título");
					Add("Select {0}","Selecione {0}");
					Add("Are you sure you want to remove the image?","Você tem certeza que deseja remover a imagem?");
					Add("example@email.com","exemplo@email.com");
					Add("username","nome de usuário");
					Add("Font","Fonte");
					Add("Colors","Cores");
					Add("Empty","Vázio");
					Add("Background","Fundo");
					Add("Connected to {0}.","Conectado a {0}.");
					Add("No account found for user {0}.","Não existe conta para o usuário {0}.");
					Add("Are you sure you want to delete {0} {1}?","Tem certeza de que deseja excluir {0} {1}?");
					Add("the datasource","a fonte de dados");
					Add("the block","o bloco");
					Add("Simulator","Simulador");
					Add("Designer","Designer");
					Add("Applications","Aplicativos");
					Add("Application","Aplicativo");
					Add("Authorisation failed","A autorização falhou");
					Add("No calendar or invalid authorisation","Nenhum calendário ou autorização inválida");
					Add("Apply","Aplicar");
					Add("Instagram account","Conta Instagram");
					Add("My apps","Meus apps");
					Add("Failed to send mail","Falha ao enviar email");
					Add("No mailaccount","Nenhuma conta de email");
					Add("No mailaccount is found on your device.","Nenhuma conta de email encontrada no seu dispositivo.");
					Add("Unable to send mail.","Não é possível enviar o email.");
					Add("Send a mail","Envie um email");
					Add("Start application","Comece o aplicativo");
					Add("Place on homescreen","Coloque na tela inicial");
					Add("Failed to send content.","Falha ao enviar conteúdo.");
					Add("Your YouTube has not been linked.","Sua conta YouTube não foi conectada.");
					Add("Pick widget","Escolha widget");
					Add("Add widget","Adicionar widget");
					Add("Add datasource", "Adicionar fonte de dados");
					Add("Datasource", "Fonte de dados");
					Add("Datasources", "Fontes de dado");
					Add ("Instagram", "Instagram");
					Add ("Connect to Instagram.", "Conectar ao Instagram.");
					Add ("The widget needs a valid name.", "O widget precisa de um nome válido.");
					Add ("A datasource needs a valid name.", "Uma fonte de dados precisa de um nome válido.");
					Add ("A control needs a valid name.", "Um controle precisa de um nome válido.");
					Add("Explanation","Explicação");
					Add("Settings","Configurações");
					Add("Unknown app code","Código de app desconhecido");
					Add("App code","Código de app");
					Add("An update of the application was downloaded.","Uma atualização do aplicativo foi baixada.");
					Add("Restart application","Reinicie o aplicativo");
					Add("Application changed","Aplicativo alterado");
					Add("The application has changed","O aplicativo foi alterado");
					Add("Reload","Recarregar");
					Add("Close","Encerrar");
					Add("views","visitas");
					Add("Not now","Agora não");
					Add("Search...","Buscar…");
					Add("Search","Buscar");
					Add("Loading preview...","Carregando a pré-visualização");
					Add("Tap the icon to refresh your preview.","Toque no ícone para atualizar sua pré-visualização.");
					Add("Log out","Encerrar sessão");
					Add("Logged out.","Sessão encerrada");
					Add("Password","Senha");
					// The combined two-line storage key with "\n". The single-line keys follow
					// near the end of this block.
					Add("Installed apps: {0}\nStorage used: {1}","Apps instalados: {0}\nArmazenamento usado: {1}");
					Add("No account yet?","Não tem conta ainda?");
					Add("Visit www.pelvedor.com. Create your own app and register for an account. You can view and design your app via this PelveDor app.","Visite www.pelvedor.com. Crie o seu próprio app e cadastre-se para obter uma conta. Você pode ver e desenhar seu app através deste app PelveDor.");
					Add("A newer version is available. Would you like to update?","Uma nova versão está disponível. Gostaria de atualizar?");
					Add("A newer version is available. Would you like to download it now?","Uma nova versão está disponível. Gostaria de baixá-la agora?");
					Add("Download now","Baixar agora");
					Add("Update","Atualizar");
					Add("Update available","Atualização disponível");
					Add("The application is invalid. Failed to activate.","O aplicativo é inválido. Falha ao ativar.");
					Add("The application is invalid. (visual root is null)","O aplicativo é inválido. (visual root is null)");
					Add("Invalid application root","Raiz de aplicativo inválida");
					Add("No main menu defined.","Menu principal não definido.");
					Add("Datasource not set.","Fonte de dados não definida.");
					Add("No valid applicationitem.","Nenhum item de aplicatico válido.");
					Add("Connect with Facebook","Conectar com Facebook");
					Add("Connect with Instagram","Conectar com Instagram");
					Add("Account name", "Nome da conta");
					Add("Connected with Facebook","Conectado com Facebook");
					Add("Connected with Instagram","Conectado com Instagram");
					Add("Could not connect with the facebook account {0}","Não foi possível conectar com a conta do facebook {0}");
					Add("No username given for Instagram.","Não há um nome de usuário Instagram");
					Add("Version","Versão");
					Add("Version: {0}","Versão: {0}");
					Add("Select region","Selecione a região");
					Add("No title","Nenhum título");
					Add("No data available","Não há dados disponíveis");
					Add("Installed apps","Apps instalados");
					Add("A question from {0}","Uma pergunta de {0}");
					Add("Info","Info");
					Add("Build your own app for iPhone, Android or WP7 without programming on www.pelvedor.com.", "Construa o seu próprio aplicativo para iPhone, Android ou WP7 sem programar em www.pelvedor.com.");
					Add("Build your own app for iPhone or Android without programming on www.pelvedor.com.", "Construa o seu próprio aplicativo para iPhone ou Android sem programar em www.pelvedor.com.");
					Add("See how your PelveDor app looks on a real iPhone. Test your content and design before your app gets published.", "Veja como o seu aplicativo PelveDor vai parecer em um iPhone real. Teste o seu conteúdo e design antes de publicar seu aplicativo.");
					Add("Share via Twitter","Compartilhar via Twitter");
					Add("Share via Facebook","Compartilhar via Facebook");
					Add("Share via Mail","Compartilhar via email");
					Add("Rate on {0}","Avaliar em {0}");
					Add("Mail a link","Envie um link");
					Add("Rate in Appstore","Avaliar em Appstore");
					Add("Rate in Google Play","Avaliar em Google Play");
					Add("Powered by PelveDor | Version {0}", "Desenvolvido por PelveDor | Versão {0}");
					Add("Login","Iniciar sessão");
					Add("Subscribe","Assinar");
					Add("Subscribed","Assinado");
					Add("Failed to send E-mail, no valid setup for the iOS mail client found","Falha ao enviar e-mail, nenhuma configuração válida encontrada para o cliente de email iOS");
					Add("Remember me","Memorizar senha");
						Add("Test your new app","Teste seu novo app");
						Add("Enter your new app code","Digite seu novo código de app");
						Add("Retweeted by {0}","Retweetado por {0}");
						Add("Failed to start navigation","Falha ao iniciar a navegação");
						Add("Event not found","Evento não encontrado");
						Add("person likes this", "pessoa curte isso");
						Add("likes", "opções \"curtir\"");
						Add("Install a new application","Instalar um novo aplicativo");
						Add("The application is refreshing.","O aplicativo está recarregando");
						Add("The application is restarting.","O aplicativo está reiniciando");
						Add("The entered password is incorrect.","A senha digitada está incorreta.");
						Add("Drawingversion","Versão de desenho");
						Add("Hi,  Check out this app. Click the url to download the app: {AppUrl}","Oi, experimente meu app. Clique no link para fazer o download do app: {AppUrl}");
						Add("App for the smartphone: {App.Name}","App para smartphone: {App.Name}");
						Add("Hi, <br><br> Check out this app. Click the url to download the app: {AppUrl}","Oi, <br><br> Confira este app legal. Baixe este app aqui: {AppUrl}");
						Add("I'm using the cool app: {App.Name}","Eu estou usando o app maneiro: {App.Name}");
						Add("Access denied","Acesso negado");
						Add("There are no articles.","Não há artigos.");
						Add("There is no music.","Não há música.");
						Add("There are no photos.","Não há fotos.");
						Add("There are no videos.","Não há vídeos.");
						Add("There are no tracks.","Não há faixas.");
						Add("There are no events to display.","Não há eventos para exibir.");
						Add("No tweets using this buzzword have been found.","Não foram econtrados tweets com essa palavre-chave.");
						Add("There are no push messages.","Não há mensagens push.");
						Add("There are no tweets.","Não há tweets.");
						Add("There are no albums.","Não há álbuns.");
						Add("There are no locations.","Não há locais.");
						Add("There are no messages.","Não há mensagens.");
						Add("There are no urls.","Não há urls.");
						Add("Password or username is missing...","Falta a senha ou o nome de usuário…");
						Add("No searchfield","Nenhum campo de pesquisa");
						Add("Your phone is now shaduwing.","Seu telefone está agora seguindo o designer.");
						Add("The connection was lost.","A conexão foi perdida.");
						Add("This invitation {0} is not valid.","O convite {0} não é válido.");
						Add("Waiting for designer.","Esperando o designer.");
						Add("Connecting","Conectando");
						Add("No facebook account","Não há conta Facebook");
						Add("Don't show hint next time","Não mostrar dica da próxima vez");
						Add("Press here to reload the app.","Clique aqui para recarregar o app.");
						Add("This application has expired","Este aplicativo expirou.");
						Add("This app is built with PelveDor.com", "Este app foi construido com PelveDor.com");
						Add("This app is built with", "Este app foi construido com");
						Add("Do you want to close the application?", "Você quer fechar o aplicativo?");
						Add ("The identity of the server could not be verified, would you like to open the page in Safari?", "A identidade do servidor não pôde ser verificada, gostaria de abrir a página no Safari?");
						Add ("Cannot verify server identity", "Não foi possível verificar a identidade do servidor");
						Add ("Hi,<br/> I just found: <br/><br/><strong>{0}</strong><br/> {1} from the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Oi,<br/> Eu acabei de encontrar: <br/><br/><strong>{0}</strong><br/> {1} no app {2} e achei que você iria gostar. Baixe o app {2} na {3}");
						Add ("Hi,<br/>I just found this info: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Oi,<br/>Eu acabei de encontrar esta informação: <br/><br/><strong>{0}</strong><br/><br/> dentro do app {1} e achei que você iria gostar. Baixe o app {1} na {2}");
						Add ("Hi,<br/>I just found this feed: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Oi,<br/>Eu acabei de encontrar este feed: <br/><br/><strong>{0}</strong><br/><br/> dentro do app {1} e achei que você iria gostar. Baixe o app {1} na {2}");
						Add ("Hi, <br/> I just found this picture within the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Oi,<br/>Eu acabei de encontrar esta foto dentro do app {2} e achei que você iria gostar. Baixe o app {2} na {3}");
						Add ("I found this in the {App.Name} App", "Eu encontrei isto no app {App.Name}");
						Add ("I found this feed: '{0}' in the {1} App", "Eu encontrei este feed: '{0}' no app {1}");
						Add ("I found this '{0} - {1} - {2}' in the {3} App", "Eu encontrei isto '{0} - {1} - {2}' no app {3}");
						Add ("I found this picture within the {0} App", "Eu encontrei esta foto no app {0}");
						Add ("I'm listening to the podcast {0} with the {1} app: {2}", "Estou ouvindo o podcast {0} com o app {1}: {2}");
						Add ("I'm listening to {0} with the {1} app: {2}", "Estou ouvindo {0} com o app {1}: {2}");
						Add ("I'm listening to the podcast {0} with the {1} app. Download this app on {2}", "Estou ouvindo o podcast {0} com o app {1}. Baixe este app em {2}");
						Add ("I'm listening to {0} with the {1} app. Download this app on {2}", "Estou ouvindo {0} com o app {1}. Baixe este app em {2}");
						Add ("I found this info: '{0}' within the {1} App", "Eu encontrei esta informação: '{0}' dentro do app {1}");
						Add ("I found this feed: '{0}' within the {1} App", "Eu encontrei este feed: '{0}' dentro do app {1}");
						Add("This is a required field.", "Isto é um campo obrigatório.");
						Add("Not a valid email address.","Não é um endereço de email válido.");
						Add("No image selected.", "Nenhuma imagem selecionada.");
						Add("Some required fields are missing.", "Alguns campos obrigatórios estão vázios.");
						Add("The url is invalid.", "O url é inválido.");
						Add("Please describe the issue of your problem here...", "Por favor, descreva o seu problema aqui …");
						Add("The requested page could not be opened.", "A página solicitada não pôde ser aberta.");
						Add("Share this video via...", "Compartilhe este vídeo via…");
						Add("Share this photo via...", "Compartilhe esta foto via…");
						Add("Check out this video!", "Confira este vídeo!");
						Add("Connect?","Conectar?");
						Add("Album not found","Álbum não encontrado");
						Add("Buzz","Buzz");
						Add("Disc {0}","Disc {0}");
						Add("(Empty)","(Vázio)");
						Add("Delete application?","Excluir aplicativo?");
						Add("Are you sure you want to delete {0}?","Tem certeza que deseja excluir {0}?");
						Add("Application not started","Aplicativo não iniciado");
						Add("An update is available, the application will restart.","Uma atualização está disponível, o aplicativo será reiniciado.");
						Add("Please fill out all fields.","Por favor, preencha todos os campos.");
						Add("We're sorry. LiveView requires WiFi.","Sentimos muito. LiveView exige WiFi.");
						Add("Disconnect from designer?","Desconectar do designer?");
						Add("Low disk space","Pouco espaço no disco");
						Add("The amount of disk space avilable is low. This can prevent images from being displayed.","A quantidade de espaço disponível no disco é baixa. Isso pode impedir que as imagens sejam exibidas.");
						Add("No buzzwords have been specified.","Não foram especificadas palavras-chave");
						Add("Please enter the password","Digite a senha");
						Add("Incorrect password","Senha incorreta");
					Add("The password is incorrect.","A senha está incorreta");
					Add("Sorry, we didn't recognize that...","Desculpe, mas não reconhecemos isso…");
					Add("Target location","Local de destino");
					Add("Information","Informação");
					Add("Profile","Perfil");
					Add("Not logged in","Não está conectado");
					Add("Logout","Encerrar sessão");
					Add("Reset all settings...","Redefinir todas as configurações ...");
					Add("Are you sure you want to reset all of your settings?","Tem certeza que deseja redefinir todas as suas configurações?");
					Add("Change userlevel to '{0}'","Mude userlevel para '{0}'");
					Add("Log","Log");
					Add("Mail log","Log de mail");
					Add("Technical information","Informação técnica");
					Add("Images","Imagens");
					Add("Data","Dados");
					Add("Global","Global");
					Add("Clear","Limpar");
						Add("Disk cache","Cache de disco");
						Add("Register","Registrar");
						Add("Default","Padrão");
						Add("Font size","Tamanho da fonte");
						Add("Analytics","Analítica");
						Add("Push messages","Mensagens push");
						Add("General","Geral");
						Add("Authorization","Autorização");
					Add("Administration","Administração");
					Add("Authorize devices","Autorizar");
					Add("Requests","Pedidos");
					Add("Granted","Concedido");
					// The two-letter "en" key gets the language code "pt".
					Add("en","pt");
					Add("Load error","Erro de carregamento");
				// Single-line storage keys. The second and third keep index {1}, so at least two
				// arguments are needed if they are formatted.
				Add("Installed apps: {0}", "Apps instalados: {0}");
				Add("Storage used: {1}", "Armanezamento usado: {1}");
				Add("Total space occupied: {1}", "Espaço total ocupado: {1}");
					Add("Your phone is now shadowing.","Seu telefone está agora seguindo o designer.");
					// "Route" also appears in the es and ca blocks.
					Add ("Route","Rota");
					// Ends the Portuguese block, so the Catalan test that follows is skipped.
					return;
				}
				
				// Catalan (Catalonia) (ca-ES)
				if(langCode == "ca") {
					// "at" gets "a les", which the "Yesterday at {0}" value below also uses:
					// "14:05" gives "Ahir a les 14:05".
					Add("at","a les");
					Add("now","ara");
					Add("{0}s","{0}s");
					Add("{0}m","{0}m");
					Add("{0}h","{0}h");
					Add("{0}d","{0}d");
					// The culture name here is "ca-ES". The "en-UK" key at the end of this block
					// gives the same value.
					Add("en-Us","ca-ES");
					Add("MM'/'dd'/'yyyy","d-MM-yyyy");
					Add("ddd d MMMM yyyy","ddd d MMMM yyyy");
					Add("d MMMM yyyy","d MMMM yyyy");
					Add("d MMMM","d MMMM");
					Add("MMM","MMM");
					Add("mm:ss.fff","mm:ss.fff");
					Add("h:mm tt","HH:mm");
					Add("Now","Ara");
					Add("date","data");
					Add("Date","Data");
					Add("time","hora");
					// Catalan puts "Fa" before the number. 5 gives "Fa 5 minuts" through the
					// plural key below.
					Add("1 minute ago","Fa 1 minut");
					Add("{0} minutes ago","Fa {0} minuts");
					Add("{0} hour ago","Fa {0} hora");
					Add("{0} hours ago","Fa {0} hores");
					Add("Yesterday at {0}","Ahir a les {0}");
					Add("{0} day ago","Fa {0} dia");
					Add("{0} days ago","Fa {0} dies");
					Add("{0} week ago","Fa {0} setmana");
					Add("{0} weeks ago","Fa {0} setmanes");
					Add("{0} month ago","Fa {0} mes");
					Add("{0} months ago","Fa {0} mesos");
					Add("Today","Avui");
					Add("Yesterday","Ahir");
					Add("The day before yesterday","Abans d'ahir");
					Add("is empty","està buit");
					Add("1 entry","1 entrada");
					Add("{0:D} entries","{0:D} entrades");
					Add("video","vídeo");
					Add("videos","vídeos");
					Add("Videos","Vídeos");
					Add("Refreshed","Actualitzat");
					Add("PelveDor","PelveDor");
					Add("Preview","Previsualització");
					Add("Previewer","Previsualitzador");
					Add("Comments","Comentaris");
					Add("comments","comentaris");
					Add("{0} talk about this","{0} en parlen");
					Add("{0} people like this","a {0} persones els agrada");
					Add("Add a comment...","Afegeix un comentari...");
					Add("There are no comments yet.","Encara no hi ha comentaris.");
					Add("There are no comments.","No hi ha comentaris.");
					Add("Unable to post comment.","No es pot publicar el comentari.");
					Add("Post comment","Envia un comentari");
					Add("Cancel","Cancel·la");
					Add("Done","Fet");
					Add("Upcoming","Propers");
					Add("Past","Passats");
					Add("Share this app","Vull compartir aquesta app");
					Add("I need support","Necessito ajuda");
					Add("Build with PelveDor","Desenvolupat amb PelveDor");
					Add("Buy tickets","Compra entrades");
					Add("BUY TICKET","COMPRA ENTRADA");
					Add("Description","Descripció");
					Add("Event","Esdeveniment");
					Add("No events available","No hi ha esdeveniments disponibles");
					Add("More","Més");
					Add("Share","Comparteix");
					Add("Alert","Alerta");
					Add("Delete","Esborra");
					Add("Add","Afegeix");
					Add("Show route","Mostra ruta");
					Add("Back","Vés enrere");
					Add("Buy","Compra");
					Add("Loading...","Carregant...");
					Add("Loading..","Carregant..");
					Add("Loading","Carregant");
					Add("pictures","imatges");
					Add("Would you like to open the Maps application to view this route?","Vols obrir l'aplicació Mapes per veure aquesta ruta?");
					Add("Connection error","Error de connexió");
					Add("Pull down","Desplegament del menú");
					Add("Release to refresh","Desplaça per actualitzar");
					Add("Last update: {0}","Darrera actualització: {0}");
					Add("Retrieving timeline...","Recuperant la línia de temps...");
					Add("Follow","Vull seguir");
					// Catalan gives "Tweet" and "Tweets" their own words, "Piulada" and
					// "Piulades", where most other blocks keep the English term.
					Add("Tweet","Piulada");
					Add("Tweets","Piulades");
					Add("Followers","Seguidors");
					Add("Send","Envia");
					Add("My Likes","Els meus gustos");
					Add("All","Tots");
					Add("Like","M'agrada");
					Add("Unlike","Ja no m'agrada");
					Add("Photo {0} of {1}","Foto {0} de {1}");
					Add("No photos","No hi ha imatges");
					// The \" escapes put literal double quotes around "M'agrada" in the value.
					Add("You are now logged in to Facebook. Please hit the like button.","T'estas connectat a Facebook. Si us plau, prem el botó \"M'agrada\".");
					Add("Yes","Sí");
					Add("No","No");
					Add("Phone","Telèfon");
					Add("Email","Adreça electrònica");
					Add("Website","Web");
					Add("Address","Adreça");
					Add("Contact","Contacte");
					Add("Follow us on","Segueix-nos a");
					Add("Twitter","Twitter");
					Add("Facebook","Facebook");
					Add("LinkedIn","LinkedIn");
					Add("Call","Truca");
					Add("Do you want to call {0}?","Vols trucar a {0}?");
					Add("Do you want to call number {0}?","Vols trucar al número {0}?");
					Add("The call action could not be started.","No ha estat possible establir la trucada.");
					Add("Other","Altres");
					Add("Drawing","Dibuixa");
					Add("Deployment","Desplegament");
					Add("Which Twitter account do you want to use?","Quin compte de Twitter vols utilitzar?");
					Add("To interact with other users and use features such as follow, retweeting and more, please connect your account.","Per interactuar amb altres usuaris i característiques d'ús com ara seguiment, repiulades i més, si us plau, connecta el teu compte.");
					Add("Your twitter accounts","Els teus comptes de Twitter");
					Add("No active Twitter accounts found, in order to use twitter functionality, please add your Twitter account in the Settings menu from your iPhone","No s'han trobat comptes de Twitter. Per poder utilitzar la funcionalitat de Twitter, afegeix el teu compte al menú \"Paràmetres\" del teu iPhone.");
					Add("Accounts","Comptes");
					// "OK" gets "D'acord" here. The other six blocks keep "OK".
					Add("OK","D'acord");
					Add("Tweet from {0}","Piulada de {0}");
					Add("ON","Activat");
					Add("OFF","Desactivat");
					Add("required","Obligatori");
					Add("Notification","Missatge");
					Add("Map","Mapa");
					Add("List","Llista");
					Add("Coming soon","Ben aviat");
					Add("Protected","Protegit");
					Add("Enter a search phrase or username.","Escriu una frase a cercar o un nom d'usuari.");
					Add("No images matched this query.","No hi ha imatges que coincideixin amb aquesta consulta.");
					Add("Folder","Carpeta");
					Add("No permission to read tweets from the account @{0}.","No tens permisos per llegir les piulades de @{0}.");
					Add("Next >","Següent >");
					Add("Voting is not yet allowed.","Encara no es permet votar.");
					Add("Voting is no longer allowed.","Ja no es permet votar.");
					Add("Vote submission failed.","La votació ha fallat.");
					Add("You have already voted.","Ja has votat.");
					Add("Click here to vote!","Fes clic aquí per votar!");
					Add("Voting hasn't started yet.{0}Please come back later.","La votació encara no ha començat. {0} Torna-ho a provar més tard.");
					Add("Voting is closed. You can't vote anymore.","La votació està tancada. Ja no es permet votar.");
					Add("Your vote could not be processed.","El teu vot no s'ha pogut processar.");
					Add("The Spotify app is required to play music using Spotify.","Per reproduir música amb Spotify es necessita l'app Spotify.");
					Add("Retrieving data...","S'estan recuperant dades...");
					Add("Logged in as:","Connectat com a:");
					Add("Logged in as","Connectat com a");
					Add("You do not have any applications.","No tens cap aplicació.");
					Add("No internet connection available.","No hi ha connexió a Internet.");
					Add("<html><body><h1>Live view</h1>Go to the design website to make a live connection with this device.</body></html>","<html><body><h1>Live view</h1>Ves al pàgina de disseny per fer una connexió en directe amb aquest dispositiu.</body></html>");
					Add("Waiting for designer","S'està esperant disenyador");
					Add("Or login with","O ingressa amb");
					Add("LiveView","LiveView");
					Add("Connect","Connecta");
					Add("The connection was closed.","S'ha tancat la connexió");
					Add("Retrying connection.","Estàs tornant a connectar.");
					Add("Start","Inicia");
					Add("1 other device is waiting.","Hi ha 1 altre dispositiu en espera.");
					Add("There are {0:D} devices waiting.","Hi ha {0:D} dispositius en espera.");
					Add("Waiting for browser...","S'està esperant el navegador...");
					Add("Browser connected.","Navegador connectat.");
					Add("Abort","Interromp");
					Add("Unknown invitation.","Invitació desconeguda.");
					Add("Please fill in your e-mail address and password.","Introdueix l'adreça electrònica i la contrasenya.");
					Add("You can only sign in with Facebook, Twitter or Google+ if you already have an account with www.pelvedor.com.","Només es pot entrar a través de Facebook, Twitter o Google+ si ja tens un compte amb www.pelvedor.com.");
					Add("<html><body><h1>LiveView</h1>Start LiveView in the browser to connect to this phone.</body></html>","<html><body><h1>LiveView</h1>Inicia LiveView al navegador per a connectar-te a aquest dispositiu.</body></html>");
					Add("Start LiveView in the browser to connect to this phone.","Inicia LiveView al navegador per a connectar-te a aquest dispositiu.");
					Add("You are logged in to multiple browsers. Pick the session you want to connect with.","Estas connectat a múltiples navegadors. Tria la sessió on vols connectar-te.");
					Add("Session {0}","Sessió {0}");
					Add("Share this track via...","Comparteix aquesta cançó a través de...");
					Add("Share this album via...","Comparteix aquest álbum a través de...");
					Add("Share this site via...","Comparteix aquest web a través de...");
					Add("Browser","Navegador");
					Add("Datasource not available","L'origen de les dades no està disponible");
					Add("Product not found","No s'ha trobat el producte");
					Add("Price:","Preu:");
					Add("Shipping:","Enviament:");
					Add("In store:","A la botiga:");
					Add("Height:","Alçada:");
					Add("Width:","Amplada:");
					Add("Depth:","Profunditat:");
					Add("Weight:","Pes:");
					Add("Manufacturer:","Fabricant:");
					Add("No valid category found","No s'ha trobat una categoría vàlida");
					Add("Price: € {0}","Preu: €{0}");
					Add("You must answer this question before continuing.","Has de contestar aquesta pregunta abans de continuar.");
					Add("The app is being downloaded.","L'aplicació s'està descarregant");
					Add("Loaderror","Error de càrrega");
					Add("No startpage found in the app.","No s'ha trobat la pàgina d'inici a l'app.");
					Add("The app could not be loaded.","L'app no es pot carregar.");
					Add("One moment","Un moment");
					Add("Content","Contingut");
					Add("Design","Disseny");
					Add("Dashboard","Taulell de control");
					// The mixed-case "Account" key, the same as in the Portuguese block.
					Add("Account","Compte");
					Add("Name","Nom");
					Add("Library","Biblioteca");
					Add("Do you want to delete this image?","Vols eliminar aquesta imatge?");
					Add("Your name","El teu nom");
					Add("Your email","La teva adreça electrònica");
					Add("Subject","Tema");
					Add("Message","Missatge");
					Add("The application could not be started.","L'aplicació no es pot iniciar.");
					Add("Application deleted","Aplicació eliminada");
					Add("The application was deleted","L'aplicació s'ha eliminat");
					Add("No Google+ account.","No hi ha cap compte de Google+.");
					Add("No facebook account.","No hi ha cap compte de Facebook.");
					Add("No Instagram account.","No hi ha cap compte d'Instagram.");
					Add("No Twitter account.","No hi ha cap compte de Twitter.");
					Add("Invalid Google+ account.","Compte de Google+ no vàlid.");
					Add("Invalid facebook account.","Compte de Facebook no vàlid.");
					Add("This Google+ account is protected.","Aquest compte de Google+ està protegit.");
					Add("This facebook account is protected.","Aquest compte de Facebook està protegit.");
					Add("The account could not be accessed.","No s'ha pogut accedir al compte.");
					Add("Google+ could not be accessed.","No es pot accedir a Google+.");
					Add("Facebook could not be accessed.","No es pot accedir a Facebook.");
					Add("Invalid Google Calendar account.","Compte de Google Calendar no vàlid.");
					Add("The Google Calendar account is protected.","El compte de Google Calendar està protegit.");
					Add("Google Calendar could not be accessed.","No es pot accedir a Google Calendar.");
					Add("Edit","Edita");
					Add("Icon","Icona");
					Add("Camera","Càmera");
					Add("Album","Àlbum");
					Add("Title","Títol");
					Add("Select {0}","Selecciona {0}");
					Add("Are you sure you want to remove the image?","Segur que vols esborrar la imatge?");
					Add("example@email.com","exemple@email.com");
					Add("username","Nom d'usuari");
					Add("Font","Font");
					Add("Colors","Colors");
					Add("Empty","Buit");
					Add("Background","Fons");
					Add("Connected to {0}.","Connectat a {0}.");
					Add("No account found for user {0}.","No s'ha trobat cap compte per l'usuari {0}.");
					Add("Are you sure you want to delete {0} {1}?","Segur que vols eliminar {0} {1}?");
					Add("the datasource","la font de dades");
					Add("the block","el bloc");
					Add("Simulator","Simulador");
					Add("Designer","Dissenyador");
					Add("Applications","Aplicacions");
					Add("Application","Aplicació");
					Add("Authorisation failed","Autorització fallida");
					Add("No calendar or invalid authorisation","No hi ha cap calendari o l'autorització no és vàlida");
					Add("Apply","Aplica");
					Add("Instagram account","Compte d'Instagram");
					Add("My apps","Les meves apps");
					Add("Failed to send mail","No s'ha pogut enviar el correu");
					Add("No mailaccount","No hi ha cap compte de correu electrònic");
					Add("No mailaccount is found on your device.","No s'ha trobat cap compte de correu electrònic al seu dispositiu.");
					Add("Unable to send mail.","No es pot enviar el correu.");
					Add("Send a mail","Envia un correu");
					Add("Start application","Inicia l'aplicació");
					Add("Place on homescreen","Col·loca a la pantalla inicial");
					Add("Failed to send content.","No s'ha pogut enviar el contingut");
					Add("Your YouTube has not been linked.","No s'ha pogut vincular el teu YouTube");
					Add("Pick widget","Tria un giny");
					Add("Add widget","Afegeix un giny");
					Add("Add datasource", "Afegeix una font de dades");
					Add("Datasource", "Font de dades");
					Add("Datasources", "Fonts de dades");
					Add ("Instagram", "Instagram");
					Add ("Connect to Instagram.", "Connecta amb l'Instagram.");
					Add ("The widget needs a valid name.", "El giny requereix un nom vàlid.");
					Add ("A datasource needs a valid name.", "Una font de dades requereix un nom vàlid.");
					Add ("A control needs a valid name.", "Un control requereix un nom vàlid.");
					Add("Explanation","Explicació");
					Add("Settings","Configuració");
					Add("Unknown app code","Codi de l'app desconegut");
					Add("App code","Codi de l'app");
					Add("An update of the application was downloaded.","S'ha descarregat una actualització de l'aplicació.");
					Add("Restart application","Reinicia l'aplicació");
					Add("Application changed","Aplicació canviada");
					Add("The application has changed","S'ha canviat l'aplicació");
					Add("Reload","Recarrega");
					Add("Close","Tanca");
					Add("views","visites");
					Add("Not now","Ara no");
					Add("Search...","Cerca...");
					Add("Search","Cerca");
					Add("Loading preview...","Carregant previsualització...");
					Add("Tap the icon to refresh your preview.","Toca la icona per actualitzar la previsualització.");
					Add("Log out","Tanca sessió");
					Add("Logged out.","Sessió tancada.");
					Add("Password","Contrasenya");
					// This combined storage key has a plain space between its two parts, not the
					// "\n" the nl, fr, it and pt keys use. That makes it a different string, so it
					// matches only the space-separated form.
					Add("Installed apps: {0} Storage used: {1}","Aplicacions instal·lades: {0} Emmagatzament utilitzat: {1}");
					Add("No account yet?","Encara no tens compte?");
					Add("Visit www.pelvedor.com. Create your own app and register for an account. You can view and design your app via this PelveDor app.","Visita www.pelvedor.com, crea la teva app i registra el teu compte. Pots veure i dissenyar la teva app a través d'aquesta aplicació d'PelveDor.");
					Add("A newer version is available. Would you like to update?","Hi ha una nova versió disponible. Vols actualitzar-la?");
					Add("A newer version is available. Would you like to download it now?","Hi ha una nova versió disponible. Vols descarregar-la ara?");
					Add("Download now","Descarrega ara");
					Add("Update","Actualitza");
					Add("Update available","Actualització disponible");
					Add("The application is invalid. Failed to activate.","L'aplicació no és vàlida. No s'ha pogut activar.");
					Add("The application is invalid. (visual root is null)","L'aplicació no és vàlida (no s'ha trobat l'arrel)");
					Add("Invalid application root","L'arrel de l'aplicació no és vàlida");
					Add("No main menu defined.","No s'ha definit el menú principal");
					Add("Datasource not set.","No s'ha definit la font de les dades");
					Add("No valid applicationitem.","Element no vàlid");
					Add("Connect with Facebook","Connecta amb Facebook");
					Add("Connect with Instagram","Connecta amb Instagram");
					Add("Account name", "Nom del compte");
					Add("Connected with Facebook","Connectat amb Facebook");
					Add("Connected with Instagram","Connectat amb Instagram");
					Add("Could not connect with the facebook account {0}","No s'ha pogut connectar amb el compte de Facebook {0}");
					Add("No username given for Instagram.","No hi ha nom d'usuari d'Instagram");
					Add("Version","Versió");
					Add("Version: {0}","Versió: {0}");
					Add("Select region","Selecciona regió");
					Add("No title","Cap títol");
					Add("No data available","No hi ha dades disponibles");
					Add("Installed apps","Apps instal·lades");
					Add("A question from {0}","Una pregunta de {0}");
					Add("Info","Informació");
					Add("Build your own app for iPhone, Android or WP7 without programming on www.pelvedor.com.", "Construeix la teva pròpia aplicació per a iPhone, Android i WP7 sense necessitat de programació a www.pelvedor.com.");
					Add("Build your own app for iPhone or Android without programming on www.pelvedor.com.", "Construeix la teva pròpia aplicació per a iPhone, Android sense necessitat de programació a www.pelvedor.com.");
					Add("See how your PelveDor app looks on a real iPhone. Test your content and design before your app gets published.", "Visualitza com es veu la teva app d'PelveDor a un iPhone real. Prova el contingut i el disseny abans de publicar-la.");
					Add("Share via Twitter","Comparteix a Twitter");
					Add("Share via Facebook","Comparteix a Facebook");
					Add("Share via Mail","Envia per correu electrònic");
					Add("Rate on {0}","Puntua a {0}");
					Add("Mail a link","Envia un enllaç");
					Add("Rate in Appstore","Puntua a l'Appstore");
					Add("Rate in Google Play","Puntua al Google Play");
					Add("Powered by PelveDor | Version {0}", "Desenvolupat per PelveDor | Versió {0}");
					Add("Login","Inicia sessió");
					Add("Subscribe","Subscriu");
					Add("Subscribed","Subscrit");
					Add("Failed to send E-mail, no valid setup for the iOS mail client found","No s'ha pogut enviar el correu electrònic, no hi ha cap compte configurat al client de correu de iOS.");
					Add("Remember me","Recorda'm");
						Add("Test your new app","Prova la nova app ");
						Add("Enter your new app code","Introdueix el codi de la nova app");
						Add("Retweeted by {0}","Repiulat per {0}");
						Add("Failed to start navigation","No s'ha pogut iniciar la navegació");
						Add("Event not found","No es pot trobar l'esdeveniment");
						// The key has no slot, and the Catalan value writes a fixed "1" into the
						// sentence.
						Add("person likes this", "a 1 persona li agrada");
						Add("likes", "m'agrada");
						Add("Install a new application","Instal·la una nova aplicació");
						Add("The application is refreshing.","L'aplicació s'està refrescant");
						Add("The application is restarting.","L'aplicació s'està reiniciant");
						Add("The entered password is incorrect.","La contrasenya no és correcta");
						Add("Drawingversion","Versió del disseny");
						Add("Hi,  Check out this app. Click the url to download the app: {AppUrl}","Hola, fes un cop d'ull a aquesta app. Fes clic a l'+url per descarregar-la: {AppUrl} ");
						Add("App for the smartphone: {App.Name}","App per a l'smartphone: {App.Name}");
						Add("Hi, <br><br> Check out this app. Click the url to download the app: {AppUrl}","Hola, <br><br>fes un cop d'ull a aquesta app. Fes clic a l'url per descarregar-la: {AppUrl}");
						Add("I'm using the cool app: {App.Name}","Utilitzo l'app: {App.Name}");
						Add("Access denied","Accés denegat");
						Add("There are no articles.","No hi ha articles.");
						Add("There is no music.","No hi ha música.");
						Add("There are no photos.","No hi ha imatges.");
						Add("There are no videos.","No hi ha vídeos.");
						Add("There are no tracks.","No hi ha cançons.");
						Add("There are no events to display.","No hi ha esdeveniments per mostrar.");
						Add("No tweets using this buzzword have been found.","No hi ha piulades amb aquesta etiqueta.");
						Add("There are no push messages.","No hi ha notificacions.");
						Add("There are no tweets.","No hi ha piulades.");
						Add("There are no albums.","No hi ha àlbums.");
						Add("There are no locations.","No hi ha localitzacions.");
						Add("There are no messages.","No hi ha missatges.");
						Add("There are no urls.","No hi ha cap url.");
						Add("Password or username is missing...","S'han perdut el nom d'usuari o la contrasenya...");
						Add("No searchfield","No hi ha cap cerca");
						// First "Your phone is now shadowing." call in this block, with the value
						// "El teu telèfon està inactiu.". The same key appears again near the end
						// of the block with a different value.
						Add("Your phone is now shadowing.","El teu telèfon està inactiu.");
						Add("The connection was lost.","S'ha perdut la connexió.");
						Add("This invitation {0} is not valid.","La invitació {0} no és vàlida.");
						Add("Waiting for designer.","S'està esperant el dissenyador.");
						Add("Connecting","Estàs connectant");
						Add("No facebook account","No hi ha cap compte de Facebook");
						Add("Don't show hint next time","No mostris més l'ajuda");
						Add("Press here to reload the app.","Prem aquí per tornar a carregar l'app.");
						Add("This application has expired","L'aplicació ha caducat.");
						Add("This app is built with PelveDor.com", "Aquesta app s'ha construït amb PelveDor.com");
						Add("This app is built with", "Aquesta app s'ha construït amb");
						Add("Do you want to close the application?", "Vols tancar la aplicació?");
						Add ("The identity of the server could not be verified, would you like to open the page in Safari?", "No s'ha pogut verificar la identitat del servidor, vols obrir la pàgina amb el Safari?");
						Add ("Cannot verify server identity", "No s'ha pogut verificar la identitat del servidor");
						Add ("Hi,<br/> I just found: <br/><br/><strong>{0}</strong><br/> {1} from the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Hola,<br/>acabo de trobar aquesta app: <br/><br/><strong>{0}</strong><br/> {1} a {2} i he pensat que t'agradaría. Descarrega't la app {2} a {3}");
						Add ("Hi,<br/>I just found this info: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Hola,<br/>acabo de trobar aquesta informació: <br/><br/><strong>{0}</strong><br/><br/> dins la app {1} i he pensat que t'agradaría. Descarrega't la app {1} a {2}");
						Add ("Hi,<br/>I just found this feed: <br/><br/><strong>{0}</strong><br/><br/> from within the {1} App and thought you'd enjoy it. Download the {1} app from the {2}", "Hola,<br/>acabo de trobar aquest feed: <br/><br/><strong>{0}</strong><br/><br/> dins la app {1} i he pensat que t'agradaría. Descarrega't la app {1} a {2}");
						Add ("Hi, <br/> I just found this picture within the {2} App and thought you'd enjoy it. Download the {2} App from the {3}", "Hola, <br/> acabo de trobar aquesta imatge dins l'app {2} i he pensat que t'agradaria. Descarrega't l'app {2} a {3}");
						Add ("I found this in the {App.Name} App", "He trobat això dins l'app {App.Name}");
						Add ("I found this feed: '{0}' in the {1} App", "He trobat aquest feed: '{0}' dins l'app {1}");
						Add ("I found this '{0} - {1} - {2}' in the {3} App", "He trobat això '{0} - {1} - {2}' dins la app {3}");
						Add ("I found this picture within the {0} App", "He trobat aquesta imatge dins l'app {0}");
						Add ("I'm listening to the podcast {0} with the {1} app: {2}", "Estic escoltant el podcast {0} amb l'app {1}: {2}");
						Add ("I'm listening to {0} with the {1} app: {2}", "Estic escoltant {0} amb l'app {1}: {2}");
						Add ("I'm listening to the podcast {0} with the {1} app. Download this app on {2}", "Estic escoltant el podcast {0} amb l'app {1}. Descarregueu l'app a: {2}");
						Add ("I'm listening to {0} with the {1} app. Download this app on {2}", "Estic escoltant {0} amb la app {1}. Descarregueu l'app a: {2}");
						Add ("I found this info: '{0}' within the {1} App", "He trobat aquesta informació: '{0}' dins l'app {1}");
						Add ("I found this feed: '{0}' within the {1} App", "He trobat aquest feed: '{0}' dins l'app {1}");
						Add("This is a required field.", "Aquest camp és obligatori.");
						Add("Not a valid email address.","L'adreça electrònica no és vàlida.");
						Add("No image selected.", "No has selecionat cap imatge.");
						Add("Some required fields are missing.", "Alguns camps obligatoris estan buits.");
						Add("The url is invalid.", "La url no és vàlida.");
						Add("Please describe the issue of your problem here...", "Escriu el problema aquí");
						Add("The requested page could not be opened.", "La pàgina sol·licitada no s'ha pogut obrir.");
						Add("Share this video via...", "Comparteix aquest vídeo a...");
						Add("Share this photo via...", "Comparteix aquesta imatge a...");
						Add("Check out this video!", "Mira aquest vídeo!");
						Add("Connect?","Vols connectar?");
						Add("Album not found","No s'ha trobat cap àlbum");
						Add("Buzz","Buzz");
						Add("Disc {0}","Disc {0}");
						Add("(Empty)","(Buit)");
						Add("Delete application?","Vols eliminar l'aplicació?");
						Add("Are you sure you want to delete {0}?","Segur que vols eliminar {0}?");
						Add("Application not started","No s'ha iniciat l'aplicació");
						Add("An update is available, the application will restart.","Hi ha una actualització disponible, l'aplicació es reiniciarà.");
						Add("Please fill out all fields.","Si us plau, omple tots els camps.");
						Add("We're sorry. LiveView requires WiFi.","Ho sentim. LiveView requereix WiFi.");
						Add("Disconnect from designer?","Et vols desconnectar del dissenyador?");
						Add("Low disk space","Hi ha poc espai al disc");
						Add("The amount of disk space avilable is low. This can prevent images from being displayed.","Hi ha poc espai disponible al disc. Això pot impedir que les imatges es mostrin.");
						Add("No buzzwords have been specified.","No s'han especificat etiquetes");
					Add("Refresh","Actualitza");
					Add("Press the title to return to the app list","Prem el titol per tornar a la llista d'apps");
						Add("Show this help screen","Mostrar aquesta pantalla d'ajuda");
						Add("After login you are able to view your app. Have fun!","Després d'iniciar sessió podràs veure la teva app. Passa-t'ho bé!");
						Add("App overview","Resum de l'app");
						Add("Own","Propietari");
						Add("Invited","Convidat");
						Add("Demo","Demo");
						Add("Published","Publicat");
						Add("Please enter the password","Si us plau, introdueix la teva contrasenya");
						Add("Incorrect password","Contrasenya incorrecta");
					Add("The password is incorrect.","La contrasenya és incorrecta");
					Add("Sorry, we didn't recognize that...","Ho sentim, no es pot recononèixer aquest codi QR…");
					Add("Target location","Localització de destí");
					Add("Information","Informació");
					Add("Profile","Perfil");
					Add("Not logged in","No has iniciat la sessió");
					Add("Logout","Tanca sessió");
					Add("Reset all settings...","Reinicia la configuració…");
					Add("Are you sure you want to reset all of your settings?","Segur que vols reiniciar la configuració?");
					Add("Change userlevel to '{0}'","Canvia el nivell d'usuari a '{0}'");
					Add("Log","Registre");
					Add("Mail log","Registre de correu");
					Add("Technical information","Informació tècnica");
					Add("Images","Imatges");
					Add("Data","Dades");
					Add("Global","Global");
					Add("Clear","Esborra");
						Add("Disk cache","Memèria cau de disc");
						Add("Register","Registra't");
						Add("Default","Per defecte");
						Add("Font size","Mida de la font");
						Add("Analytics","Analytics");
						Add("Push messages","Notificacions");
						Add("General","General");
						Add("Authorization","Autorització");
					Add("Administration","Administració");
					Add("Authorize devices","Autoritza dispositius");
					Add("Requests","Peticions");
					Add("Granted","Concedit");
						Add("It looks like you are using an old password to access your account. You will have to enter your password again to continue.","Sembla que estas utilitzant una contrasenya antiga per accedir al teu compte. Torna a introduir la contrasenya per continuar.");
						Add("We are sorry but...","Ho sentim, però…");
						Add("This account is private.","Aquest compte és privat.");
						Add("Show welcome screen","Mostra la pantalla de benvinguda.");
						Add("Terms and conditions","Termes i condicions");
						Add("Complete registration","Falta completar el registre");
						Add("You need to accept our terms and conditions before you can continue.","Has d'accepat els termes i condicions abans de continuar.");
						Add("Please fill out both your name and your email address.","Si us plau, introdueix el teu nom i la teva adreça de correu electrònic.");
						Add("<p>Before you can view your customer card you will have to register yourself, please enter your name and your email address.</p>", "<p>Abans de veure la targeta de client t'has de registrar, si su plau, introdueix el teu nom i la teva adreça de correu electrònic.<p>");
						Add("<p>Please fill out the fields below to register yourself.</p>","<p>Please fill out the fields below to register yourself.</p>");
						Add("Customer info","Informació del client");
						Add("Registration","Registre");
						Add("<p>We've just sent you an email with a confirmation code. Please enter that confirmation code below to activate your customer card.</p>","<p>T'acabem d'enviar un correu electrònic amb el codi de confirmació. Si us plau, introdueix aquest codi a continuació per activar la teva targeta de client. <p>");
						Add("Sorry, something went wrong","Ho sentim, alguna cosa ha fallat");
						Add("Something went wrong while trying to redeem this reward.","Alguna cosa ha fallat a l'intentar bescanviar aquest premi.");
						Add("Reward redeemed","Premi bescanviat");
						Add("The reward has been redeemed and the points have been deducted from the customer's account.","El premi ha estat assignat i s'han restat els punts del compte del client.");
						Add("We couldn't get the information about this customer.","No s'ha pogut aconseguir la informació d'aquest client.");
						Add("There are no rewards available at this moment.","Actualment no hi ha premis disponibles.");
						// This key and the later one with "retrieve" differ by the order of two
						// letters. They are separate strings, and both get the same Catalan
						// sentence, so either spelling a caller uses leads to this text.
						Add("We weren't able to retreive the customer information, maybe you are offline?","No s'ha pogut aconseguir la informació del client, pot ser que estiguis desconnectat?");
						Add("The points couldn't be assigned to the customer, but we will keep trying to assign the points.","No s'han pogut assignar els punts al client, però ho seguirem intentant.");
						Add("You've rewarded {0} with {1}.","Has recompensat {0} amb {1}.");
						Add("Point","Punt");
						Add("Points","Punts");
						Add("The authorization level could not be assigned to this user.","No s'ha pogut asignar el nivell d'autorització a aquest usuari.");
						Add("You've changed the authorization of {0} to {1}.","Has canviat la autorització de {0} a {1}.");
						Add("Please enter the confirmation code","Si us plau, introdueix el codi de confirmació");
						Add("Please enter your name","Si us plau, introdueix el teu nom");
						Add("Please enter your email address","Si us plau, introdueix el teu correu electrònic");
						Add("I accept the terms and conditions","Accepto els termes i condicions");
						Add("Redeem","Bescanvia");
						Add("Assign points","Assigna punts");
						Add("Confirm","Confirma");
						Add("No items to checkout","No hi ha elements per acabar la compra");
						Add("Checkout with PayPal","Paga amb Paypal");
						// The two-letter "en" key gets the language code "ca".
						Add("en","ca");
						Add("Load error","Error de càrrega");
				// Single-line storage keys. The second and third keep index {1}, so at least two
				// arguments are needed if they are formatted.
				Add("Installed apps: {0}", "Apps instal·lades: {0}");
				Add("Storage used: {1}", "Emmagatzematge utilitzat: {1}");
				Add("Total space occupied: {1}", "Espai total ocupat: {1}");
						// Passes the "shadowing" key a second time with a different value, "El
						// telèfon està inactiu.". Which text stays in use is decided by Add. Since
						// this call runs after the earlier one, an Add that replaces existing
						// values would leave this value.
						Add("Your phone is now shadowing.","El telèfon està inactiu.");
				Add("We weren't able to retrieve the customer information, maybe you are offline?","No s'ha pogut aconseguir la informació del client, pot ser que estiguis desconnectat?");
				// "Request" gets "Enviar", the same as in the Spanish block.
				Add("Request","Enviar");
				// "en-UK" gets "ca-ES" here, the same value as "en-Us" above. The German block
				// gives "en-UK" the bare code "de".
				Add("en-UK","ca-ES");
				Add("Route","Ruta");
				// Ends the Catalan block and, with it, the last matching case. For any code other
				// than the seven literals, control reaches the end of the method with no Add call
				// made. This return changes nothing today, since no code follows it, but a block
				// added after it would still be skipped for Catalan.
				return;
				}
			}
		}
	}
}
