/*
 * Turns a typed text command into a reply string, sometimes changing player data or opening a
 * share, mail or URL as a side effect. Input is lowercased, then tried as a redeem code under two
 * app names, and then matched against public commands. Unmatched input stops there unless admin
 * mode is on or a show-data command was typed. In that case a second switch handles the admin
 * commands. The static admin flag lasts across calls, and only a debug build can turn it on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;


public static class TextInputHandler
{
    private static bool admin = false;
	
    public static string ParseText(string _input) {
        
        string lowerInput = _input.ToLower();
        
        bool doShowUserData = false;
        
        //first we check for redeemable codes...
        string outString = "invalid code";
        // redeemCode sets outString through its out parameter even when it fails, so the later
        // fallback reply is whatever the second call wrote, not "invalid code".
        if (Common.userData.redeemCode(lowerInput, out outString, Common.appName)) return outString;
        // A second try under a fixed name lets codes issued for that name redeem here as well.
        if (Common.userData.redeemCode(lowerInput, out outString, "Scratch Bling")) return outString;
        
        // The whole lowercased string must match exactly, so surrounding spaces or extra words
        // fall through to the fallback.
        switch (lowerInput) {
			
			case ("reset game"):
			case ("brinelor reset"): {
				Common.userData.Reset();
                return "game reset";
            }

            case ("send details"): {
                string supportAddress1 = Common.appConfig.support_email;
                string supportSubject = Common.appName + " " + Common.appVersion + " player details: [" + Common.userData.formattedPlayerID + "]";
                // The mail body carries the player ID and the full data from toBase64, so the
                // recipient gets the complete saved state.
                string supportBody = "UPID: " + Common.userData.playerID + "\n\nData: " + Common.userData.toBase64();

                Email.SendEmail(supportAddress1, supportSubject, supportBody);

                return "Sending player details...";
            }

            case ("show user data"):
            case ("show player data"): {
                // Breaks instead of returning, so the gate below lets this command reach the
                // second switch without admin mode.
                doShowUserData = true;
                break;
            }

            case ("show version"): {
                return "Version: " + Common.appVersion;
            }

            case ("show id"):
            case ("show upid"):
            case ("show user id"):
            case ("show player id"): {
				return "ID: " + Common.userData.formattedPlayerID;
            }
			
            case ("show membership"): {
				return "Membership: " + UString.ToTitleCase(Common.appConfig.membership_string(Common.userData.membershipLevel));
            }
			
			case ("show max win"): {
				return "Largest win: " + UString.formatMoney(Common.userData.largestWin);
			}
			
			case ("show max bank"): {
				return "Largest balance: " + UString.formatMoney(Common.userData.largestBalance);
			}
			
			case ("show max gamble count"): {
				return "Most consecutive gambles: " + Common.userData.consecutiveGambleCount;
			}
			
			case ("review code"):
			case ("bonus code"):
			case ("help code"): {
                return "Your code: " + Common.userData.helpCode;
            }

            case ("brag"):
                {
                    // Random.value picks either message about half the time, but the win message
                    // is used only when largestWin is positive. Otherwise the balance message is
                    // shared.
                    if (Random.value > 0.5f && Common.userData.largestWin > 0) {
                        Community.ShareText("My biggest win in " + Common.appName + " was " + UString.formatMoney(Common.userData.largestWin));
                    }
                    else {
                        Community.ShareText("My largest bank balance in " + Common.appName + " was " + UString.formatMoney(Common.userData.largestBalance));
                    }
                    return "bragging...";
                }
			
			
			case ("fast poll"): {
				Common.appData.externalDataPollRate = 1;
				return "polling every second";
			}
			
            case ("massive hadron"): {
                Application.OpenURL("http://www.novafoundry.example");
                return "opening Nova Foundry...";
            }

            // admin takes the value of Debug.isDebugBuild. In a release build this command clears
            // admin and replies with the redeem fallback, the same as an unknown code.
            case ("brinelor admin"): {
                admin = Debug.isDebugBuild;
                return admin ? "admin mode active" : outString;
			}
		}
		
		// Unknown input from a non-admin player gets the redeem fallback text, not "unrecognised
		// command".
		if (admin == false && doShowUserData == false) {
			return outString;
		}
	
        ///
        /// --- ADMIN COMMANDS ---
        /// 
		
		switch (lowerInput) {
            case ("show"):
            case ("show user data"):
            case ("show player data"): {
                // The regex inserts a space after every comma not already followed by whitespace,
                // so "a,b" becomes "a, b" in the shown JSON.
                Common.appData.systemMessage = new Dictionary<string,object> () {
                    {"title", "user data"},
                    {"body", Regex.Replace(Common.userData.toJson(3), @"(?<=,)(?!\s)", " ")},
                    {"button1", "dismiss"}
                };
                return "showing user data...";
            }
			
			case ("coins"): {
				Common.userData.money += 1000000;
				return "$1,000,000 added";
			}
			
			case ("exp"): {
				Common.userData.experience += 1e7;
				return "experience bumped...";
			}
			
			case ("unlock"): {
				// 99 is the last index of the level tables AppConfig builds.
				Common.userData.unlockedLevel = 99;
				return "unlocked cards...";
			}
			
			case ("debug"): {
				string output = string.Empty;
				string value = "cheese";
				// Chains 100 codes, feeding each result back in as the next seed, then logs them
				// as one space-separated line.
				for (int i = 0; i < 100; i++) {
                    output += (value = LegacyCodeSystem.nextHelpCode(value)) + " ";
				}
				
				Debug.Log(output);
				return "check log...";
			}

            case ("test url"): {
                // The url key goes with the button, and the bonus popup below passes a coins value
                // instead.
                Common.appData.gameMessage = new Dictionary<string, object> () {
                    {"title", "TEST URL"},
                    {"body", "Vist Nova Foundry for information and promotions etc..."},
                    {"button1", "Visit Nova Foundry"},
                    {"url", "http://www.novafoundry.example"}
                };
				return "showing url popup...";
			}

            case ("test bonus"): {
                Common.appData.gameMessage = new Dictionary<string,object> () {
                    {"title", "TEST BONUS"},
                    {"body", "ANOTHER MESSAGE ETC ETC ETC ETC ETC ETC ETC HAVE 200 COINS"},
                    {"button1", "GREAT!"},
                    {"coins", 200}
                };
				return "showing bonus popup...";
			}
			
			case ("profiler"): {
				DEBUG.PROFILER = !DEBUG.PROFILER;
				return "profiler " + (DEBUG.PROFILER ? "enabled" : "disabled");
			}
			
			case ("sponsor"): {
                Utils.OpenUrlSilent("https://drive.google.com/uc?export=download&id=0B5yJMJ3b74CoYlI2VlQxVWxuTFk", true);
				return "opening BRINELOR sponsor...";
			}
			
			case ("debug facebook"): {
                FBook.Post("Scratch Bling Pro is amazing..");
				return "debug facebook...";
			}
			
			case ("debug chartboost"): {
			    // Toggles a flag on the earn-coins screen's component instance, while debug
			    // sponsor below toggles a static flag.
			    var earnCoinScreen = MainCanvas.screenEarnCoins.GetComponent<ScreenEarnCoins>();
			    earnCoinScreen.debugChartboost = !earnCoinScreen.debugChartboost;
			    return "debugChartboost=" + earnCoinScreen.debugChartboost;
			}
			
			case ("debug sponsor"): {
				ScreenEarnCoins.debugVisitSponsor = !ScreenEarnCoins.debugVisitSponsor;
				return "debug sponsor...";
			}
			
			case ("reset tap for cash"): {
				Common.userData.tapForCashLevel = 1;
				ScreenEarnCoins.tap_cash_wait_time = 5;
				return "tap for cash reset..";
			}
			
			case ("gift"): {
			    // With max 1000 the roll is 0 to 999, which rounds down to 0 to 900. The default
			    // min_coin_bonus clamp then raises 0 to 100, so the gift is 100 to 900 in steps of
			    // 100.
			    string output = Common.userData.generateCoinGift(Common.appConfig.getRandomCoinBonus(1000));
			    Debug.Log(output);
				return output;
			}
			
			case ("counter"): {
				Utils.OpenUrlSilent("http://www.free-website-hit-counter.com/c.php?d=9&id=97010&s=1", false);
				return "testing player counter..";
			}
		}
        // Reached only in admin mode or after a show-data command that none of the admin cases
        // matched.
        return "unrecognised command";
    }
}
