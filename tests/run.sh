#!/bin/bash
# Starts the app through start.sh on a free local port, drives each job over HTTP as its client does
# (one cookie jar, so the service and the page share the session), then stops it.
cd "$(dirname "$0")/.."
tmp=$(mktemp -d)
PORT=$((20000 + RANDOM % 20000))
while (echo > /dev/tcp/127.0.0.1/$PORT) 2>/dev/null || (echo > /dev/tcp/127.0.0.1/$((PORT + 1))) 2>/dev/null; do
    PORT=$((PORT + 2))
done
PORT=$PORT ./start.sh > "$tmp/server.log" 2>&1 &
server=$!
trap 'kill $server; wait $server; rm -rf "$tmp" src/App_Data/test.query.json' EXIT
service=http://127.0.0.1:$PORT/EqWebFormsDemo/WebService.asmx
passed=0 failed=0

check() { # name, then a command that must succeed; what it reads comes on standard input
    if "${@:2}"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAILED: $1"; fi
}
call() { # web method, then its parameters
    curl -s -b "$tmp/jar" -c "$tmp/jar" "$service/$1" "${@:2}"
}
lacks() { # the page shown is a form, with nothing that matches
    grep -q 'id="Form1"' <<< "$shown" && ! grep -q "$1" <<< "$shown"
}
page() { # the button pressed on the page last shown ($shown); none for a first visit
    local fields=()
    [ -z "$1" ] || while IFS= read -r field; do fields+=(--data-urlencode "$field"); done \
        < <(grep -o 'name="__[A-Z]*" id="[^"]*" value="[^"]*"' <<< "$shown" | sed 's/name="\([^"]*\)".*value="\([^"]*\)"/\1=\2/')
    curl -s -b "$tmp/jar" -c "$tmp/jar" "${fields[@]}" ${1:+-d "$1=x"} "http://127.0.0.1:$PORT/QueryMainForm.aspx"
}

for i in $(seq 180); do
    curl -sf -o /dev/null -d modelName= "$service/GetModel" && break
    kill -0 $server 2>/dev/null || break
    sleep 1
done

shown=$(page)
shown=$(page btnUpdateResult)
check "Update result with no query: no rows, no error" lacks '<td>\|Error in\|Exception'
check "GetModel" grep -qF '"links":[{"from":"Orders.CustomerID","to":"Customers.CustomerID"}]' <<< "$(call GetModel -d modelName=NWindMDB)"

saved='{"modelId":"NWindMDB","columns":["Orders.OrderID"],"conditions":[{"attr":"Orders.Freight","op":"LessThan","values":["10"]}],"linking":"All"}'
check "SaveQuery" test "$(call SaveQuery --data-urlencode "queryJson=$saved" -d queryName=test)" = '{"result":"OK"}'
check "GetQuery gives the saved query back" test "$(call GetQuery -d queryName=test)" = "$saved"

check "GetList: the resolver's list" test "$(call GetList -d listName=Regions -d sql=)" = '[{"id":"CA","text":"California"},{"id":"OR","text":"Oregon"}]'
check "GetList: a list by the model's SQL" grep -qF '{"id":"RATTC","text":"Rattlesnake Canyon Grocery, Inc."}' \
    <<< "$(call GetList -d listName=Customers -d sql=)"
check "GetList: an unknown list, the client's SQL not run" test "$(call GetList -d listName=Cities \
    --data-urlencode 'sql=SELECT CustomerID, City, CompanyName FROM Customers')" = '[]'

query='{"modelId":"NWindMDB","columns":["Customers.CompanyName","Orders.OrderID"],"conditions":[
 {"attr":"Customers.Region","op":"InList","values":["NM","OR"]},{"attr":"Customers.CompanyName","op":"StartsWith","values":["Let'"'"'s"]}],"linking":"Any"}'
statement="SELECT [Customers].[CompanyName], [Orders].[OrderID] FROM [Customers], [Orders] WHERE [Orders].[CustomerID] = [Customers].[CustomerID]\
 AND (([Customers].[Region] IN ('NM', 'OR')) OR ([Customers].[CompanyName] LIKE 'Let''s%'))"
check "SyncQuery: join from the link, IN, LIKE with a quote doubled, OR" \
    test "$(call SyncQuery --data-urlencode "queryJson=$query" -d optionsJson={})" = "{\"statement\":\"${statement//\'/\\u0027}\"}"
check "ExecuteQuery" grep -qF '"resultSet":{"columns":["CompanyName","OrderID"],"rows":[["Rattlesnake Canyon Grocery, Inc.",10262],' \
    <<< "$(call ExecuteQuery --data-urlencode "queryJson=$query" -d optionsJson={})"

shown=$(page btnUpdateResult)
check "Update result shows the session's query" grep -qF '<td>Let&#39;s Stop N Shop</td><td>10579</td>' <<< "$shown"
check "Export to CSV, a comma quoted" grep -qxF '"Rattlesnake Canyon Grocery, Inc.",10262' <<< "$(page btnExportCsv | tr -d '\r')"
check "Export to Excel" grep -qF '<tr><td>Let&#39;s Stop N Shop</td><td>10579</td></tr>' <<< "$(page btnExportExcel)"
shown=$(page ClearQueryButton)
check "Clear" lacks '<td>\|btnExportCsv'

check "A value that is no number for an Int attribute is refused" grep -qF 'Not a number: 1 OR 1=1' <<< "$(call SyncQuery -d optionsJson={} \
    --data-urlencode 'queryJson={"modelId":"NWindMDB","columns":["Orders.OrderID"],"conditions":[{"attr":"Orders.OrderID","op":"Equal","values":["1 OR 1=1"]}]}')"

[ $failed -eq 0 ] || cat "$tmp/server.log"
echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
