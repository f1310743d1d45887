#!/bin/bash
# The test command: starts the site, loads the test contracts, builds the site with its first
# request, then tries each job over HTTP and ends with "N passed, N failed".
cd "$(dirname "$0")/.."
./start.sh > /dev/null || exit 1
PGPASSWORD=om psql -h 127.0.0.1 -U om -d om -q -f tests/contracts.sql || exit 1
URL=http://127.0.0.1:8080
PAGE=$URL/src/contractinfo.aspx
JAR=$(mktemp)
PHONE='Mozilla/5.0 (iPhone; CPU iPhone OS 17_0 like Mac OS X) AppleWebKit/605.1.15 Mobile/15E148'
SD_OPTSTK='1=2|7=1001|200=NSE|43=OPTSTK|31=INFY|33=26FEB2026|35=CE|34=1545.5|1111=NSE OPTSTK INFY 26FEB2026 1545.50 CE|399=100'
SD_OPTCUR='1=13|7=2001|200=NSE|43=OPTCUR|31=USDINR|33=24FEB2026|35=CE|34=82.5|1111=USDINR AMP; CE|399=10000'
SD_FUTCOM='1=7|7=4001|200=NCDEX|43=FUTCOM|31=GUARSEED|33=20mar2026|35=|34=|1111=NCDEX FUTCOM GUARSEED|399=100'

# The first request compiles the site: anything but the sign-in redirect (302) is a build failure.
STATUS=$(curl -s -o /tmp/contractinfo-build.html -w '%{http_code}' -c "$JAR" "$URL/stubs/login.aspx?UserName=trader")
if [ "$STATUS" != 302 ]; then
    sed -e 's/<[^>]*>//g' /tmp/contractinfo-build.html | grep -v '^\s*$' | head -40
    echo "build failed: HTTP $STATUS"
    exit 1
fi

# get SD [curl options]: the page for these scrip details, on one line.
get() { SD=$1; shift; curl -s -b "$JAR" --get --data-urlencode "SD=$SD" "$@" "$PAGE" | tr -d '\r\n\t'; }
# has TEXT / lacks TEXT: the page in HTML holds TEXT, or does not.
has() { grep -qF -- "$1" <<< "$HTML" || { echo "  missing: $1"; return 1; }; }
lacks() { ! grep -qF -- "$1" <<< "$HTML" || { echo "  found: $1"; return 1; }; }
cell() { has "<td>$1</td><td>$2</td>"; }

OPTSTK=$(get "$SD_OPTSTK")
OPTCUR=$(get "$SD_OPTCUR")
FUTCOM=$(get "$SD_FUTCOM")

test_desktop() {
    HTML=$OPTSTK
    cell "Contract Name" "INFY 26FEB2026 1545.50 CE" && cell "Market Lot:" 400 && cell "U/L Asset:" INFY \
        && cell "Initial Long Margin :" 125000.50 && cell "Other Long Margin :" NA \
        && has '<div id="divDetails">NSE OPTSTK INFY 26FEB2026 1545.50 CE</div>' || return 1
    HTML=$OPTCUR; has '<div id="divDetails">USDINR &amp; CE</div>'
}
test_mobile() {
    HTML=$(get '1=2|7=1001' -A "$PHONE")
    has '">ContractInfo</a></li></ul>' \
        && has '<tr class="grdAltRows flLt stTxt"><td class="txtbd" style="width:50%;">Market Lot:</td><td>400</td></tr>' \
        && has '<div id="divDetails">NSE OPTSTK INFY XX 26Feb2026 1545.50  CE  1001</div>'
}
test_postback() {
    HTML=$(curl -s -b "$JAR" "$PAGE")
    local VIEWSTATE=$(sed -n 's/.*id="__VIEWSTATE" value="\([^"]*\)".*/\1/p' <<< "$HTML")
    local VALIDATION=$(sed -n 's/.*id="__EVENTVALIDATION" value="\([^"]*\)".*/\1/p' <<< "$HTML")
    HTML=$(curl -s -b "$JAR" --data-urlencode "__VIEWSTATE=$VIEWSTATE" --data-urlencode "__EVENTVALIDATION=$VALIDATION" \
        --data-urlencode "hdnConcatValues=$SD_FUTCOM" --data-urlencode "btnSubmit=Submit" "$PAGE" | tr -d '\r\n\t')
    cell "Contract Name" "GUARSEED 20MAR2026" && cell "Market Lot:" 10
}
test_columns() {
    HTML=$(get "$SD_OPTSTK" --data-urlencode Columns=3)
    has '<td>Market Lot:</td><td>400</td><td>Price Tick (Rs.):</td><td>0.05</td><td>Maturity:</td><td>26Feb2026</td></tr>' \
        && has 'Contract Dates:</td></tr>' && has 'colspan="6"' || return 1
    HTML=$(get "$SD_OPTSTK" --data-urlencode Columns=abc)
    has '<td>U/L Asset:</td><td>INFY</td></tr>' && has 'colspan="4"'
}
test_no_scrip() {
    HTML=$(curl -s -b "$JAR" "$PAGE" | tr -d '\r\n\t')
    cell "Market Lot:" "" && cell "Ref. Rate:" "" && cell "Applicable Short Margin :" "" || return 1
    HTML=$(curl -s --get --data-urlencode "SD=$SD_OPTSTK" "$PAGE" | tr -d '\r\n\t')
    lacks '<tr' && lacks 'Market Lot:' && has '<span id="lblErrMsg"></span>'
}
test_error() {
    local BEFORE=$(cat App_Data/ErrorLog.txt 2> /dev/null | grep -c 'PopulateContractInfo()')
    HTML=$(get '1=2|7=1001|200=NSE|43=OPTSTK|31=INFY|33=26FEB2026|35=CE|34=abc')
    has "<span id=\"lblErrMsg\">$(sed -n 's/^CI1=//p' App_Data/Messages.txt)</span>" \
        && [ "$(grep -c 'PopulateContractInfo()' App_Data/ErrorLog.txt)" -eq $((BEFORE + 1)) ]
}
# The option on exchange 2 (strike x 100) is found in test_desktop.
test_strike_scaling() {
    HTML=$OPTCUR; cell "Contract Name" "USDINR 24FEB2026 82.5 CE"
}
test_price_tick() {
    HTML=$OPTCUR; cell "Price Tick (Rs.):" 0.0025 && cell "Ref. Rate:" 82.5000 || return 1
    HTML=$FUTCOM; cell "Price Tick (Rs.):" 0.25 || return 1
    HTML=$OPTSTK; cell "Price Tick (Rs.):" 0.05
}
test_711_margins() {
    HTML=$FUTCOM
    cell "Exposure Margin :" NA && cell "Additional Short Margin :" "7.25 %" && cell "Special Long Cash Margin :" NA \
        && cell "Additional Long Margin :" "12.50 %"
}
test_span_margin() {
    HTML=$OPTSTK; cell "Applicable Long Margin :" 150000.75 && cell "Applicable Short Margin :" 120000.00 || return 1
    HTML=$OPTCUR; cell "Initial Long Margin :" "" && cell "Applicable Short Margin :" ""
}
test_max_order_value() {
    HTML=$OPTSTK; cell "Max Order Value:" Unlimited && cell "Lot Unit:" Shares || return 1
    HTML=$FUTCOM; cell "Max Order Value:" NA
}
test_dates() {
    HTML=$OPTSTK; cell "Ex. Date:" 26Feb2026 && cell "Contract Start Date:" 15Dec2025 || return 1
    HTML=$FUTCOM; cell "Contract Start Date:" "01Oct2025 09:00:00"
}

PASSED=0
FAILED=0
for TEST in $(declare -F | awk '$3 ~ /^test_/ { print $3 }'); do
    if $TEST; then
        PASSED=$((PASSED + 1)); echo "ok $TEST"
    else
        FAILED=$((FAILED + 1)); echo "FAILED $TEST"
    fi
done
rm -f "$JAR"
echo "$PASSED passed, $FAILED failed"
[ "$FAILED" -eq 0 ]
