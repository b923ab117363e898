/*
 * Builds the display strings for one product license from a ProductDefinition and a
 * SmartProductLicense, all computed once in the constructor. The constructor takes the first
 * matching case in this order: unknown product key, failed PLC check with stored license
 * information, lifetime date, expired date, remaining days. Each case sets the expiration text and
 * the OK flag. The failed-PLC case also writes a 30-day expiration back through
 * UpdateExpirationDate, and the properties only return the stored values.
 */
using SELRANO.Generic.Util.Licensing;
using System;

namespace SELRANO.LicenseManager.Admin {
    public class LicenseInfo {

        ProductDefinition _ProductDefinition;
        private SmartProductLicense _ProductLicense;
        /// <summary>
        /// Stays false unless the lifetime or not-yet-expired case is reached; Status and Amount
        /// read it.
        /// </summary>
        private bool isLicenseOkey = false;
        private bool needLicenseUpgrade = false;

        private string _LicenseSLC = String.Empty;
        private string _LicensePLC = String.Empty;
        private string _LicenseType = String.Empty;
        private string _LicenseExp = String.Empty;

        public LicenseInfo(ProductDefinition productDefinition, SmartProductLicense productLicense) {
            _ProductDefinition = productDefinition;
            _ProductLicense = productLicense;

            // Check if we ought to upgrade the license. Due to PLC value
            if (!_ProductLicense.checkPLC())
                needLicenseUpgrade = true;

            string plc = _ProductLicense.MilestoneSLC;
            string plc_type = _ProductLicense.LicenseType;
            // This exact SLC value is displayed as ANY with a fixed type text.
            if (plc.Equals("000-0000-0000")) {
                plc = "ANY";
                plc_type = "Special License Agreement";
            }
            _LicenseSLC = plc;
            // Inserts " - " after the fourth character, so ABCDEFGH becomes ABCD - EFGH; a key
            // shorter than four characters makes Insert throw.
            _LicensePLC = _ProductLicense.ProductKey.Insert(4, " - ");
            _LicenseType = plc_type;
            _LicenseExp = _ProductLicense.LicenseExpirationDate.ToString();

            //CHECK if currentproduct have a PLC
            if (_ProductLicense.ProductKey.Equals("Unknown")) {
                _LicensePLC = _ProductLicense.ProductKey;
                _LicenseExp = "Unknown / Expired";
                isLicenseOkey = false;
                return;
            }
            if (needLicenseUpgrade && _ProductLicense.hasLicenseInfo()) {

                // Writes only when now plus 30 days is earlier than the stored date, so building
                // this object again does not push the grace period later. A MinValue date is left
                // as it is, while a MaxValue date is shortened.
                _ProductLicense.UpdateExpirationDate(DateTime.Now.AddDays(30.0));

                _LicenseExp = "License Upgrade needed \nGrace period till: " + _ProductLicense.LicenseExpirationDate.ToShortDateString();
                isLicenseOkey = false;
                return;

            }

            // Check if licnese. forever
            if (_ProductLicense.LicenseExpirationDate.ToShortDateString().Equals(DateTime.MinValue.ToShortDateString())) {
                // no expiring date (lifetime)
                _LicenseExp = "Unlimited";
                isLicenseOkey = true;
                return;
            }

            // no expiring date (lifetime)
            if (_ProductLicense.LicenseExpirationDate.ToShortDateString().Equals(DateTime.MaxValue.ToShortDateString())) {
                _LicenseExp = "Unlimited";
                isLicenseOkey = true;
                return;
            }

            // Check for time errors
            if (_ProductLicense.LicenseExpirationDate.Ticks < DateTime.Now.Ticks) {
                //License Expired
                _LicenseExp = "License has expired the " + _ProductLicense.LicenseExpirationDate.ToShortDateString();
                return;
            }
            // TimeConstraint does not expire.
            if (_ProductLicense.LicenseExpirationDate.Ticks >= DateTime.Now.Ticks) {
                isLicenseOkey = true;
                // Adds one to the whole days, so 36 hours left shows as 2 days.
                var timeLeft = _ProductLicense.LicenseExpirationDate - DateTime.Now;

                _LicenseExp = ((timeLeft.Days + 1).ToString()) + " days left / " + _ProductLicense.LicenseExpirationDate.ToShortDateString();
                return;
            }
        }
        public string Product {
            get {
                return _ProductDefinition.ReadableProductName;
            }
        }
        /// <summary>
        /// Shows the amount when it is positive. Otherwise it shows Base License only for a valid
        /// license of a product without item licenses, and a dash in every other case.
        /// </summary>
        public string Amount {
            get {
                if (_ProductLicense.LicenseAmount > 0)
                    return _ProductLicense.LicenseAmount.ToString();
                else {

                    if (isLicenseOkey && !_ProductDefinition.HasItemLicenses)
                        return "Base License";
                }
                return "-";
            }
        }
        public string Status {
            get {
                if (isLicenseOkey)
                    return "OK";
                return "NOK";
            }
        }

        public string SLC {
            get {
                return _LicenseSLC;
            }
        }

        public string PLC {
            get {
                return _LicensePLC;
            }
        }

        public string Type {
            get {
                return _LicenseType;
            }
        }

        public string Expiration {
            get {
                return _LicenseExp;
            }
        }
    }
}
